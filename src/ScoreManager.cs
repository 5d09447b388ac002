using UnityEngine;

/// <summary>
/// The score of the run and the best score, which is kept in PlayerPrefs.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    public static ScoreManager Instance;

    public int Score;

    public int HighScore
    {
        get { return PlayerPrefs.GetInt("HighScore", 0); }
    }

    void Awake()
    {
        Instance = this;
    }

    public void ResetScore()
    {
        Score = 0;
    }

    public void AddScore(int value)
    {
        Score += value;
        GameManager.Instance.gamePanel.SetScoreLabel(Score + "");
    }

    public void UpdateHighScore(int score)
    {
        if (score > HighScore)
        {
            PlayerPrefs.SetInt("HighScore", score);
            PlayerPrefs.Save();
        }
    }
}
