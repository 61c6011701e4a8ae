/// <summary>
/// Ways a match game ends: a win, no moves left, or no shuffles left.
/// </summary>
public enum GameResult
{
	WIN,
	OUT_OF_MOVES,
	NO_MORE_AVAILABLE_SHUFFLES,
}
