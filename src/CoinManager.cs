using UnityEngine;

/// <summary>
/// The player's coins, kept in PlayerPrefs.
/// </summary>
public class CoinManager : MonoBehaviour
{
    public static CoinManager Instance;

    public int Coins
    {
        get { return PlayerPrefs.GetInt("Coins", 0); }
    }

    void Awake()
    {
        Instance = this;
    }

    // A negative value pays for a draw.
    public void AddCoins(int value)
    {
        PlayerPrefs.SetInt("Coins", Coins + value);
        PlayerPrefs.Save();
        Debug.Log("Coins " + Coins + " (" + value + ")");
    }
}
