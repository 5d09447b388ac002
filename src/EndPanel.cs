/*
 * Builds the game-over screen. Show records the score, updates and submits the high score, decides
 * which of four sliding banners to reveal, and then starts a delayed share preview. The rate, ads,
 * gift and prize banners are chosen independently, except that the ads banner is held back
 * whenever the rate banner shows, so the rate check must run first. The buttons lead to the prize
 * or gift panels, a rewarded video, rating, the leaderboard, sharing or a restart, and the saved
 * screenshot is the file the share button sends.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class EndPanel : MonoBehaviour
{
    public GameObject bannerAds;
    public GameObject bannerGift;
    public GameObject bannerPrize;
    public GameObject bannerRate;

    public UILabel scoreLabel;
    public UILabel highscoreLabel;
    public GameObject giftButton;
    public GameObject adsButton;
    public GameObject rateButton;

    public UILabel giftLable;
    public UILabel prizeLable;
    public UILabel adsLabel;
    public UILabel rateLabel;

    public UITexture sharePhoto;
    public GameObject shareUI;

    /// <summary>
    /// Banner decisions for one showing, recomputed by the Update*Banner methods on every Show.
    /// </summary>
    bool showAds;
    bool showPrize;
    bool showGift;
    bool showRate;

    void Start()
    {
    }

    public void Show()
    {
        // Every banner is hidden and moved to x = -1500 with its y kept, so only the banners
        // chosen below are reactivated and tweened.
        bannerAds.SetActive(false);
        bannerGift.SetActive(false);
        bannerPrize.SetActive(false);
        bannerRate.SetActive(false);

        bannerAds.transform.position = new Vector3(-1500, bannerAds.transform.position.y);
        bannerGift.transform.position = new Vector3(-1500, bannerGift.transform.position.y);
        bannerPrize.transform.position = new Vector3(-1500, bannerPrize.transform.position.y);
        bannerRate.transform.position = new Vector3(-1500, bannerRate.transform.position.y);

        gameObject.SetActive(true);

        scoreLabel.text = ScoreManager.Instance.Score + "";

        // The high score is updated before it is submitted and displayed, so a new record appears
        // at once.
        ScoreManager.Instance.UpdateHighScore(ScoreManager.Instance.Score);
        SDKManager.Instance.SendLeaderboard("YOUR_LEADERBOARD_ID", ScoreManager.Instance.HighScore);
        highscoreLabel.text = "TOP " + ScoreManager.Instance.HighScore;

        // 评论
        UpdateRateBanner();
        UpdateAdsBanner();
        UpdateGiftBanner();
        UpdatePrizeBanner();

        StartCoroutine(ShowShareUI());
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The rate banner needs the appraise flag still at 0, fewer than three unlocked characters and
    /// a roll of 0 to 9 below 3, a 30% chance.
    /// </summary>
    void UpdateRateBanner()
    {
        // 是否展示评论
        if (PlayerPrefs.GetInt("appraise") == 0 && Random.Range(0, 10) < 3
        && GameManager.Instance.GetUnlockCharacterNum() < 3)
        {
            showRate = true;
        }
        else
        {
            showRate = false;
        }

        rateLabel.text = "Rate Us";
        if (showRate)
        {

            bannerRate.GetComponent<TweenPosition>().Reset();
            bannerRate.GetComponent<TweenPosition>().enabled = true;
            bannerRate.SetActive(true);
        }
    }

    /// <summary>
    /// The ads banner needs a ready video and is suppressed when the rate banner was chosen; the
    /// ads button is switched on here but not off.
    /// </summary>
    void UpdateAdsBanner()
    {
        // 是否展示视频
        if (CanPlayAds() && !showRate)
        {
            showAds = true;
            adsButton.SetActive(true);
        }
        else
        {
            showAds = false;
        }
        adsLabel.text = "Earn Coin";

        if (showAds)
        {
            bannerAds.GetComponent<TweenPosition>().Reset();
            bannerAds.GetComponent<TweenPosition>().enabled = true;
            bannerAds.SetActive(true);
        }
    }

    void UpdateGiftBanner()
    {
        System.TimeSpan time = GameManager.Instance.GetTimeToNextSpin();

        bool isFreeSpin = true;
        if (time.TotalSeconds > 0)
        {
            isFreeSpin = false;
            // One minute is added so the text rounds up: 59 s left shows "1 M" rather than "0 M",
            // and 1 h 59 m 30 s shows "2 H 0 M".
            time += System.TimeSpan.FromMinutes(1f);
            if (time.Hours > 0)
            {
                giftLable.text = string.Format("FREE GIFT IN TIME {0} H {1} M", time.Hours, time.Minutes);
            }
            else
            {
                giftLable.text = string.Format("FREE GIFT IN TIME {0} M", time.Minutes);
            }
            // While waiting, the gift banner appears on a roll of 0 to 4 below 3, a 60% chance;
            // the free-gift button shows only when a spin is due.
            showGift = Random.Range(0, 5) < 3;
        }
        else
        {
            isFreeSpin = true;
            giftLable.text = "Free Gift";
            showGift = true;
        }

        giftButton.SetActive(isFreeSpin);

        if (showGift)
        {
            bannerGift.GetComponent<TweenPosition>().Reset();
            bannerGift.GetComponent<TweenPosition>().enabled = true;
            bannerGift.SetActive(true);
        }
    }

    void UpdatePrizeBanner()
    {
        // The prize banner shows when the coins cover GachaGoldCount, the same amount PrizePanel
        // deducts for each draw.
        if (CoinManager.Instance.Coins >= GameManager.GachaGoldCount)
        {
            showPrize = true;
        }
        else
        {
            showPrize = false;
        }

        prizeLable.text = "Win A Car";
        if (showPrize)
        {
            bannerPrize.GetComponent<TweenPosition>().Reset();
            bannerPrize.GetComponent<TweenPosition>().enabled = true;
            bannerPrize.SetActive(true);
        }
    }

    void BannerAnimFinish()
    {
        SoundManager.Instance.PlaySound(SoundManager.Instance.banner, true, 1f);
    }

    /// <summary>
    /// Encodes the texture as PNG and writes it under the persistent data path; ShowShareUI names
    /// it screenshot.png, the path both share buttons send.
    /// </summary>
    public void WriteCapture(string fileName, Texture2D screenshot)
    {
        byte[] bytes = screenshot.EncodeToPNG();
        string path = Path.Combine(Application.persistentDataPath, fileName);

        Debug.Log("CaptureCam.WriteCapture:" + fileName + " path:" + path);
        File.WriteAllBytes(path, bytes);
        screenshot.Apply();
    }

    public IEnumerator ShowShareUI()
    {
        // 蛋疼的对象，就是先有图像才能截图……
        if (ScreenshotSharer.Instance != null)
        {
            Texture2D texture = ScreenshotSharer.Instance.GetScreenshotTexture();

            if (texture != null)
            {
                WriteCapture("screenshot.png", texture);
                sharePhoto.mainTexture = texture;

                // The share panel appears 1.2 s after the preview is assigned; with no sharer or
                // no texture, nothing is saved or shown.
                yield return new WaitForSeconds(1.2f);
                shareUI.SetActive(true);
            }
        }
    }


    bool CanPlayAds()
    {
        return SDKManager.Instance.CanPlayVideoAd();
    }

    public void PlayAdsSuccess()
    {
        // A finished video pays 20 coins, and the button is hidden so this screen does not offer
        // it again.
        CoinManager.Instance.AddCoins(20);
        adsLabel.text = "Earn " + 20;
        adsButton.SetActive(false);
    }

    public void ButtonGacha()
    {
        Hide();

        GameManager.Instance.prizePanel.Show();
    }

    public void ButtonGift()
    {
        Hide();
        GameManager.Instance.giftPanel.Show();
    }

    // 该视频变金币
    public void ButtonAds()
    {
        SDKManager.Instance.UmengGameEvent("BtnAds");
        SDKManager.Instance.PlayVideoAd();
    }

    public void BtnRate()
    {
        SDKManager.Instance.UmengGameEvent("BtnRate");
        SDKManager.Instance.RateGame();
        rateButton.SetActive(false);

        // The appraise flag set to 1 keeps UpdateRateBanner from offering the rate banner again.
        PlayerPrefs.SetInt("appraise", 1);
        PlayerPrefs.Save();
    }

    public void ButtonRank()
    {
        SDKManager.Instance.ShowLeaderboards();
    }

    public void ButtonShare()
    {
        string url = "https://play.google.com/store/apps/details?id=com.meltavik.loopcar";

        // Sends a text with the current high score, the store link and the screenshot saved by
        // ShowShareUI.
        SDKManager.Instance.DF_ShareWithPic("Crash Race! Top is "
            + ScoreManager.Instance.HighScore
            , url,
            Path.Combine(Application.persistentDataPath, "screenshot.png"));
    }

    public void ButtonReplay()
    {
        Hide();
        GameManager.Instance.RestartGame(0f);
    }

   
}
