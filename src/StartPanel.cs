using UnityEngine;

/// <summary>
/// First screen: Play starts a run; its Cars and Settings buttons send Show to their panels.
/// </summary>
public class StartPanel : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ButtonPlay()
    {
        Hide();
        GameManager.Instance.RestartGame(0f);
    }
}
