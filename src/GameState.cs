/// <summary>
/// Where the game is: before a run, or in one. ScoreCounter counts only while Playing.
/// </summary>
public enum GameState
{
    Prepare,
    Playing
}
