using UnityEngine;

/// <summary>
/// Holds the score and the game's state; a lost level ends the game and reports the score.
/// </summary>
public class GameController : MonoBehaviour
{
	public static int Score;
	public static bool GameIsPaused;
	public static bool EndGame;

	public void OnLoseLevel()
	{
		EndGame = true;

		GameObject gameCenter = GameObject.Find("GameCenter");
		if (gameCenter != null)
		{
			gameCenter.GetComponent<GameCenter>().SendHighScore(Score);
		}
	}
}
