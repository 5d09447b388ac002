/*
 * Shows and toggles persisted settings. Sound on or off also switches the main camera's audio
 * listener and the global volume, and the battery-save flag only changes its icon here. Each is
 * saved to PlayerPrefs as 1 or 0 with its icon updated, and closing returns to the start panel
 * through Hide.
 */
using UnityEngine;

public class SettingPanel : MonoBehaviour
{
    public UISprite SoundIcon;
    public UISprite Batterybg;


    // Use this for initialization
    void Start()
    {

    }

    public void Show()
    {
        gameObject.SetActive(true);

        // The icons are synced from the static flags on every Show.
        SoundIcon.spriteName = GameManager.SoundOff ? "ButtonIcons_05" : "ButtonIcons_04";
        Batterybg.spriteName = GameManager.BatterySave ? "ButtonBlink" : "ButtonBackgrounds_01";
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        GameManager.Instance.startPanel.Show();
    }

    void ButtonLanguage()
    {

    }

    void ButtonSound()
    {
        GameManager.SoundOff = !GameManager.SoundOff;
        PlayerPrefs.SetInt("SoundOff", GameManager.SoundOff ? 1 : 0);
        PlayerPrefs.Save();

        if (!GameManager.SoundOff)
        {
            // Both the listener on the main camera and the global volume are switched, so all
            // audio is silent while sound is off.
            Camera.main.GetComponent<AudioListener>().enabled = true;
            AudioListener.volume = 1f;
        }
        else
        {
            Camera.main.GetComponent<AudioListener>().enabled = false;
            AudioListener.volume = 0f;
        }

        SoundIcon.spriteName = GameManager.SoundOff ? "ButtonIcons_05" : "ButtonIcons_04";
    }

    void ButtonBattery()
    {
        GameManager.BatterySave = !GameManager.BatterySave;
        PlayerPrefs.SetInt("BatterySave", GameManager.BatterySave ? 1 : 0);
        PlayerPrefs.Save();

        Batterybg.spriteName = GameManager.BatterySave ? "ButtonBlink" : "ButtonBackgrounds_01";
    }

    void ButtonRestore()
    {
        // Asks the SDK to restore earlier purchases.
        SDKManager.Instance.ResortProduct();
    }

    void ButtonMail()
    {
        SDKManager.Instance.sendHelpToEmail();
    }

    void ButtonClose()
    {
        Hide();
    }
}
