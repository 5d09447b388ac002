using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's main object: holds the panels, the saved settings and cars, and starts each run.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    // The coins one prize draw costs; the first free gift pays exactly this.
    public const int GachaGoldCount = 100;
    // The wait from one free gift to the next.
    const double FreeSpinWaitHours = 6;

    public static bool SoundOff;
    public static bool BatterySave;

    public StartPanel startPanel;
    public GamePanel gamePanel;
    public PausePanel pausePanel;
    public EndPanel endPanel;
    public GiftPanel giftPanel;
    public PrizePanel prizePanel;
    public CharacterPanel characterPanel;

    // Would grant purchases without the store; nothing sets it.
    public bool IsDebug = false;

    // Car id to unlocked, for every car of the carousel.
    public Dictionary<string, bool> characterData = new Dictionary<string, bool>();

    public GameState GameState = GameState.Prepare;

    // The id of the car in use.
    public string CurrentCharacterId
    {
        get { return PlayerPrefs.GetString("CurrentCharacter", "001"); }
        set
        {
            PlayerPrefs.SetString("CurrentCharacter", value);
            PlayerPrefs.Save();
        }
    }

    void Awake()
    {
        Instance = this;

        SoundOff = PlayerPrefs.GetInt("SoundOff", 0) == 1;
        BatterySave = PlayerPrefs.GetInt("BatterySave", 0) == 1;

        // Car "001" is owned from the start: the store sells the others and the draw never gives it.
        foreach (Character c in characterPanel.playerPrefabs)
        {
            characterData[c.id] = c.id == "001" || PlayerPrefs.GetInt("Character" + c.id, 0) == 1;
        }

        SDKManager.Instance.InitSDK();
    }

    void Start()
    {
        // The saved sound state, applied as SettingPanel.ButtonSound applies it.
        Camera.main.GetComponent<AudioListener>().enabled = !SoundOff;
        AudioListener.volume = SoundOff ? 0f : 1f;

        HidePanels();
        startPanel.Show();
    }

    void Update()
    {
        // Set every frame, so the settings toggle takes effect at once.
        Application.targetFrameRate = BatterySave ? 30 : 60;
    }

    void HidePanels()
    {
        startPanel.Hide();
        gamePanel.Hide();
        pausePanel.gameObject.SetActive(false);
        endPanel.Hide();
        giftPanel.Hide();
        prizePanel.Hide();
        characterPanel.Hide();
    }

    public void RestartGame(float delay)
    {
        Invoke("NewRun", delay);
    }

    void NewRun()
    {
        HidePanels();
        ScoreManager.Instance.ResetScore();

        gamePanel.Show();
        gamePanel.SetScoreLabel(ScoreManager.Instance.Score + "");
        gamePanel.SetTopScoreLabel("TOP " + ScoreManager.Instance.HighScore);

        GameState = GameState.Playing;
        Debug.Log("New run with car " + CurrentCharacterId);
    }

    public bool IsUnLockById(string id)
    {
        return characterData[id];
    }

    public void UnLockCharacterById(string id)
    {
        characterData[id] = true;
        PlayerPrefs.SetInt("Character" + id, 1);
        PlayerPrefs.Save();
    }

    public int GetUnlockCharacterNum()
    {
        int count = 0;
        foreach (bool unlocked in characterData.Values)
        {
            if (unlocked)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Time left until the next free gift: zero when none was ever opened, negative once the wait is over.
    /// </summary>
    public TimeSpan GetTimeToNextSpin()
    {
        string last = PlayerPrefs.GetString("LastFreeSpin", "");
        if (last == "")
        {
            return TimeSpan.Zero;
        }
        return new DateTime(long.Parse(last), DateTimeKind.Utc).AddHours(FreeSpinWaitHours) - DateTime.UtcNow;
    }

    public void SetLastFreeSpinDateAsNow()
    {
        PlayerPrefs.SetString("LastFreeSpin", DateTime.UtcNow.Ticks.ToString());
        PlayerPrefs.Save();
    }
}
