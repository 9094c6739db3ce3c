/// <summary>
/// How a level ended. LevelCompleteScript shows its Next button only for LevelComplete.
/// </summary>
public enum GameState
{
	LevelComplete,
	LevelFailed,
	GameFinished
}
