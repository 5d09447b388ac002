/*
 * Shows or hides the in-game score display, lets callers set its score and top-score texts, and
 * opens the pause panel from its button.
 */
using UnityEngine;

public class GamePanel : MonoBehaviour
{
    public UILabel scoreLabel;
    public UILabel topScoreLabel;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetScoreLabel(string value)
    {
        scoreLabel.text = value;
    }

    public void SetTopScoreLabel(string value)
    {
        topScoreLabel.text = value;
    }

    public void PauseButton()
    {
        GameManager.Instance.pausePanel.Show();
    }

}
