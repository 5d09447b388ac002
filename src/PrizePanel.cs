/*
 * Runs the paid character draw. Opening the box takes GachaGoldCount coins, and 0.8 s later a
 * random character other than id "001" is revealed and unlocked. Start indexes the character
 * prefabs by id, the enable and disable handlers destroy any shown winner, and PrizeAgainButton
 * resets the visuals for another paid draw. After a draw, the play button restarts the game with
 * the winner; otherwise play and close return to the end panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PrizePanel : MonoBehaviour
{
    public GameObject prizeLight;
    public GameObject prizeBoxAncthor;
    public GameObject effect;
    public PrizeBox prizeBox;
    public GameObject BtnPre;
    public GameObject BtnBehind;
    public UILabel buttomTip;

    public List<Character> characters;
    public TweenAlpha splash;

    Character character;

    /// <summary>
    /// Id "001" is left out of this list, so that character is never won here.
    /// </summary>
    List<String> prizeCharacterIds;
    /// <summary>
    /// Maps id to prefab; two characters with the same id make Start throw on Add.
    /// </summary>
    private Dictionary<string, Character> characterPrefabs = new Dictionary<string, Character>();

    // 随机解救的角色编号
    bool randCharacter;
    /// <summary>
    /// randCharacter records that a draw happened, and randCharacterId holds the winner that
    /// PlayButton starts with.
    /// </summary>
    string randCharacterId;
    // Use this for initialization
    void Start()
    {
        characterPrefabs.Clear();
        prizeCharacterIds = new List<String>();
        foreach (Character c in characters)
        {
            characterPrefabs.Add(c.id, c);

            if (c.id != "001")
            {
                prizeCharacterIds.Add(c.id);
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        effect.SetActive(false);

        prizeBox.gameObject.SetActive(true);
        prizeLight.SetActive(true);
        prizeBoxAncthor.SetActive(true);

        splash.enabled = false;
        splash.gameObject.SetActive(false);

        BtnPre.SetActive(true);
        BtnBehind.SetActive(false);
        buttomTip.gameObject.SetActive(false);

        // Removes a winner left from the last visit so the box is shown alone.
        if (character != null)
        {
            Destroy(character.gameObject);
        }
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

        if (character != null)
        {
            Destroy(character.gameObject);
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

        if (character != null)
        {
            Destroy(character.gameObject);
        }

        // Every drawable id is equally likely, including ones already unlocked, which get the
        // "Oh!" tip instead of "new!".
        randCharacterId = prizeCharacterIds[UnityEngine.Random.Range(0, prizeCharacterIds.Count)];
        character = GameObject.Instantiate(characterPrefabs[randCharacterId]);
        character.transform.parent = prizeBoxAncthor.transform;
        character.transform.localPosition = new Vector3(0f, -0.1f, 0f);
        character.SpeedUp();

        string tips = string.Empty;
        if (GameManager.Instance.IsUnLockById(randCharacterId))
        {
            tips = "Oh! " + character.name;
        }
        else
        {
            tips = "new! " + character.name;
        }
        
        // Unlocking runs whether or not the character was new, after the tip was chosen from its
        // earlier state.
        GameManager.Instance.UnLockCharacterById(randCharacterId);

        character.isLock = false;
        character.UpdateCharacter();

        randCharacter = true;

        buttomTip.gameObject.SetActive(true);
        buttomTip.text = tips;

        SoundManager.Instance.PlaySound(SoundManager.Instance.unlock, true, 1f);

        // 显示两个按钮
        BtnPre.SetActive(false);
        BtnBehind.SetActive(true);
    }

    void PrizeButton()
    {
        // 如果开着箱子 就算了
        if (!prizeBox.open)
        {
            prizeBox.OpenBox();

            Invoke("SplashEffect", 0.8f);
            // Coins are deducted when the box opens, before the reveal, and only when the box
            // accepted the press.
            CoinManager.Instance.AddCoins(-GameManager.GachaGoldCount);
        }
    }

    void PrizeAgainButton()
    {
        // Without enough coins for one draw, nothing is reset.
        if (CoinManager.Instance.Coins < GameManager.GachaGoldCount)
        {
            return;
        }

        effect.SetActive(false);

        prizeBox.gameObject.SetActive(true);
        prizeLight.SetActive(true);
        prizeBoxAncthor.SetActive(true);

        splash.enabled = false;
        splash.gameObject.SetActive(false);

        BtnPre.SetActive(true);
        BtnBehind.SetActive(false);
        buttomTip.gameObject.SetActive(false);

        if (character != null)
        {
            Destroy(character.gameObject);
        }

        // Reactivating the box reruns its OnEnable, which clears open, only if the box was
        // inactive; if it was still active, open stays true and no draw or charge happens.
        if (!prizeBox.open)
        {
            prizeBox.OpenBox();

            Invoke("SplashEffect", 0.8f);
            CoinManager.Instance.AddCoins(-GameManager.GachaGoldCount);
        }
    }

    void PlayButton()
    {
        // A completed draw makes Play start a new game with the winner as the current character.
        if (randCharacter)
        {
            GameManager.Instance.CurrentCharacterId = randCharacterId;
            GameManager.Instance.RestartGame(0f);
        }
        else
        {
            gameObject.SetActive(false);
            GameManager.Instance.endPanel.Show();
        }
    }

    void ShareButton()
    {
        string url = "https://play.google.com/store/apps/details?id=com.meltavik.loopcar";

        // Sends the same high-score text, link and saved screenshot as EndPanel's share button.
        SDKManager.Instance.DF_ShareWithPic("Crash Race! Top is "
            + ScoreManager.Instance.HighScore
            , url,
            Path.Combine(Application.persistentDataPath, "screenshot.png"));
    }

    void CloseButton()
    {
        gameObject.SetActive(false);
        GameManager.Instance.endPanel.Show();
    }
}
