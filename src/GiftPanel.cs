/*
 * Runs the free gift screen. Enabling it resets a closed prize box and its buttons; PrizeButton
 * opens the box, and 0.8 s later SplashEffect plays a flash and awards coins. RandPrize keeps a
 * persisted draw counter, so the first gift pays GachaGoldCount and later ones pay a random
 * amount, and it stamps the free-spin time that EndPanel counts down from. Both exit buttons
 * return to the end panel.
 */
using System;
using UnityEngine;

public class GiftPanel : MonoBehaviour
{
    public GameObject prizeLight;
    public GameObject prizeBoxAncthor;
    public GameObject effect;
    public PrizeBox prizeBox;
    public GameObject BtnPre;
    public GameObject BtnBehind;
    public GameObject giftContent;
    public UILabel giftLabel;
    public UILabel buttomTip;
    public TweenAlpha splash;


    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Restores the unopened state each time the panel appears: the pre-open button is shown and
    /// the result and tip are hidden.
    /// </summary>
    void OnEnable()
    {
        effect.SetActive(false);

        prizeBox.gameObject.SetActive(true);
        prizeLight.SetActive(true);
        prizeBoxAncthor.SetActive(true);

        giftContent.SetActive(false);
        splash.enabled = false;
        splash.gameObject.SetActive(false);

        BtnPre.SetActive(true);
        BtnBehind.SetActive(false);
        buttomTip.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        if (prizeLight)
        {
            prizeLight.SetActive(false);
        }

        if (prizeBoxAncthor)
        {
            prizeBoxAncthor.SetActive(false);
        }

        if (effect)
        {
            effect.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!prizeBox.open)
            {
            }
        }
    }

    void SplashEffect()
    {
        splash.gameObject.SetActive(true);
        splash.enabled = true;
        splash.Reset();
        RandPrize();
    }

    void RandPrize()
    {
        effect.SetActive(true);

        int coinNumber = 0;
        // PrizeStage counts the gifts claimed so far; at 0 the first gift pays exactly what one
        // prize draw costs.
        int stage = PlayerPrefs.GetInt("PrizeStage", 0);
        if (stage == 0)
        {
            // 第一次免费赠送金币
            coinNumber = GameManager.GachaGoldCount;
        }
        else
        {
            // 从20个金币到45个金币随机
            coinNumber = UnityEngine.Random.Range(20, 45);
        }

        // The integer Random.Range excludes its upper bound, so later gifts pay 20 to 44 coins;
        // the incremented stage is saved below.
        stage++;
        CoinManager.Instance.AddCoins(coinNumber);
        giftLabel.text = coinNumber + "@";
        giftContent.SetActive(true);
        giftContent.GetComponent<TweenScale>().Reset();
        giftContent.GetComponent<TweenScale>().enabled = true;

        PlayerPrefs.SetInt("PrizeStage", stage);
        PlayerPrefs.Save();

        // Restarts the countdown that EndPanel reads through GetTimeToNextSpin.
        GameManager.Instance.SetLastFreeSpinDateAsNow();

        buttomTip.gameObject.SetActive(true);

        SoundManager.Instance.PlaySound(SoundManager.Instance.rewarded, true, 1f);

    // 显示两个按钮
    BtnPre.SetActive(false);
        BtnBehind.SetActive(true);
    }

    void PrizeButton()
    {
        // Ignored while the box is open, so repeated taps schedule only one award until the box is
        // reset.
        if (!prizeBox.open)
        {
            prizeBox.OpenBox();
            Invoke("SplashEffect", 0.8f);
        }
    }

    void PlayButton()
    {
        gameObject.SetActive(false);
        GameManager.Instance.endPanel.Show();
    }

    void ShareButton()
    {

    }

    void CloseButton()
    {
        gameObject.SetActive(false);
        GameManager.Instance.endPanel.Show();
    }
}
