/*
 * Pauses play by setting the time scale to zero and showing an interstitial ad; resuming counts
 * down 3, 2, 1 before restoring normal time and hiding the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PausePanel : MonoBehaviour
{
    public UIButton unPauseButton;
    public UILabel unPauseLable;
    // Use this for initialization
    void Start()
    {

    }

    public void Show()
    {
        Time.timeScale = 0f;
        unPauseButton.gameObject.SetActive(true);
        unPauseLable.gameObject.SetActive(false);
        gameObject.SetActive(true);

        SDKManager.Instance.ShowInterstitial();
    }

    void BtnUnPause()
    {
        Debug.Log("unPause");
        // The coroutine is started by name, so the string must match the unPause method exactly.
        StartCoroutine("unPause");
    }

    IEnumerator unPause()
    {
        unPauseButton.gameObject.SetActive(false);
        unPauseLable.gameObject.SetActive(true);
        unPauseLable.text = "3";
        // Real time is used because scaled time stands still at timeScale 0, and each count lasts
        // about one real second.
        float pauseEndTime = Time.realtimeSinceStartup + 1f;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return null;
        }
        unPauseLable.text = "2";
        pauseEndTime = Time.realtimeSinceStartup + 1f;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return null;
        }
        unPauseLable.text = "1";
        pauseEndTime = Time.realtimeSinceStartup + 1f;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return null;
        }
        Time.timeScale = 1f;
        gameObject.SetActive(false);
    }
}
