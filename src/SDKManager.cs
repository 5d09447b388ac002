/*
 * Wraps a native bridge for payments, ads, screen recording, analytics, leaderboards and sharing
 * behind a component created on first access. Most methods forward straight to the bridge. The ad
 * and purchase callbacks route successful results back to the end panel and the character panel.
 * InitSDK builds the product identifiers and starts both the bridge and its payment side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SDKManager : MonoBehaviour {

	private static SDKManager m_Instance = null;

    private string googleStoreUrl = "https://play.google.com/store/apps/details?id=com.meltavik.loopcar";

	public static SDKManager Instance
	{ 
		get
		{ 
			// The first access adds the component to the game manager's object, so
			// GameManager.Instance must already exist; later calls reuse the stored reference.
			if (null == m_Instance) 
			{
				m_Instance = GameManager.Instance.gameObject.AddComponent<SDKManager>();
			}
			return m_Instance; 
		}
	}

	public void InitSDK()
	{
        // Builds 14 product identifiers with three-digit suffixes: index 0 gets 002 and index 13
        // gets 015.
        string[] productId = new string[14];
        int idIndex = 2;

        for (int index = 0; index < 14; index++)
        {
			productId[index] = "com.meltavik.loopcar.character" + string.Format("{0:d3}", idIndex);
			idIndex ++;
        }

        // The general SDK is started before the payment side receives the product list.
        SdkBridge.SDK_Init();
        SdkBridge.PAY_Init(productId);
    }

	public void DF_ShareWithPic(string msg, string url, string picPath)
	{
        SdkBridge.DF_ShareWithPic(msg, url, picPath);
    }
	
	/* 
	 * Recording
	 */
	public bool EP_IsSupport()
	{
        return SdkBridge.EP_IsSupport();
    }

	public bool EP_FaceCamIsSupport()
	{
        return SdkBridge.EP_FaceCamIsSupport();
	}

	public bool EP_IsRecording()
	{
        return SdkBridge.EP_IsRecording();
    }
	
	public void EP_StartRecord()
	{
        SdkBridge.EP_StartRecord();

    }
	
	public void EP_StopRecord()
	{
        SdkBridge.EP_StopRecord();

    }

	public void EP_ShowMainPage()
	{
        SdkBridge.EP_ShowMainPage();
    }

	public void EP_OpenFaceCamera()
	{
        SdkBridge.EP_OpenFaceCamera();
	}

	public void EP_CloseFaceCamera()
	{
        SdkBridge.EP_CloseFaceCamera();
	}

	public void EP_ShowSharingModal()
	{
        SdkBridge.EP_ShowSharingModal();
    }

	public void EP_SetMetadata(string key, object value)
	{
        SdkBridge.EP_SetMetadata(key, value);
    }

	public bool EP_FaceCamIsRecordingPermissionGranted()
	{
        return SdkBridge.EP_FaceCamIsRecordingPermissionGranted();
	}

	public bool EP_FaceCamIsSessionRunning()
	{
        return SdkBridge.EP_FaceCamIsSessionRunning();
	}

	public void EP_FaceCamRequestRecordingPermission()
	{
        SdkBridge.EP_FaceCamRequestRecordingPermission();
	}

	/* 
	 * Umeng
	 */
	public void UmengGameEvent(string eventKey)
	{
        SdkBridge.UM_Event(eventKey);
    }

	public string GetUmengGameConfig(string key)
	{
        return SdkBridge.UM_GetConfigParamForKey(key);
    }

	/* 
	 * Ads
	 */
	public void ShowInterstitial()
	{
		// A positive stored VIP value skips both interstitials and videos.
		if (PlayerPrefs.GetInt("meltavik_vip", 0) > 0)
		{
			return;
		}
		
		// With the remote config set to "on", Random.Range(0, 3) returns 0, 1 or 2, so a video
		// plays one time in three and an interstitial otherwise. Any other value always shows an
		// interstitial.
		if (GetUmengGameConfig("SDKCombo_ShowVideo").Equals("on"))
		{
			if (UnityEngine.Random.Range(0, 3) < 1)
			{
				PlayVideoAd();
			}
			else
			{
                SdkBridge.AD_ShowInterstitial();
			}
		}
        else
        {
            SdkBridge.AD_ShowInterstitial();
        }
	}

	public bool CanPlayVideoAd()
	{
        return SdkBridge.AD_CanPlayAd();
   }

	public void PlayVideoAd()
	{
        SdkBridge.AD_PlayAd(PlayVideoAdFinished);
    }

	protected void PlayVideoAdFinished(int result)
	{
		// Only a result of 1 rewards the player through the end panel; other results are ignored.
		if (result == 1)
		{
			GameManager.Instance.endPanel.PlayAdsSuccess();
		}
	}

	/* 
	 * Pay
	 */
	public void ResortProduct()
	{
        SdkBridge.PAY_ResortProduct(ResortProductCallBack);
    }

	protected void ResortProductCallBack(List<string> product)
	{
		// Each restored product identifier is passed to the character panel; an empty list does
		// nothing.
		if (product.Count > 0)
		{
			Debug.Log("ResortProduct ok");
			foreach (string productId in product)
			{
				GameManager.Instance.characterPanel.RestoreOK(productId);
			}
		}
	}
	
	public void Purchase(string productKey, bool nonConsume)
	{
		// Both kinds of purchase report to the same callback, which unlocks through the character
		// panel only on success, using the callback object's string form as the product.
		if (nonConsume)
		{
            SdkBridge.PAY_PurchaseNonConsumableProduct(productKey, PurchaseCallBack);
		}
		else
		{
            SdkBridge.PAY_PurchaseConsumableProduct(productKey, PurchaseCallBack);
        }
	}

	protected void PurchaseCallBack(bool result, object callback)
	{
		if (result)
		{
			GameManager.Instance.characterPanel.PurchaseOK(callback.ToString());
		}
	}

	public Hashtable GetAllProductPrice()
	{
        return SdkBridge.PAY_GetAllProductPrice();
    }
	
	/* 
	 * GameCenter
	 */
	public bool GameServerIsConnected()
	{
        return SdkBridge.GC_IsSupport();
    }

	public void GameCenterConnect()
	{
        SdkBridge.GC_Init();
    }
	
	public void GameCenterDisconnect()
	{
	}

	public void ShowLeaderboards()
	{
        SdkBridge.GC_ShowLeaderboard();
    }

	public void ShowLeaderboard(string leaderboardKey)
	{
	}

	public void SendLeaderboard(string leaderboardKey, int score)
	{
        // The bridge takes the score before the leaderboard key, the reverse of this method's
        // order.
        SdkBridge.GC_ReportGameScore(score, leaderboardKey);
    }

	public void ShowAchievements()
	{
        SdkBridge.GC_ShowAchievements();
    }
	
	public void UnlockAchievement(string achievementKey)
	{
	}

	public void RateGame()
    {
        // Opens the game's store page through the platform's URL handler.
        Application.OpenURL(googleStoreUrl);        
	}

	public void sendHelpToEmail()
	{
	}
}
