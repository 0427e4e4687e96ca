using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

/// <summary>
/// Play Games sign-in and leaderboard access; survives scene loads so calls keep working.
/// </summary>
public class GameCenter : MonoBehaviour
{
	private bool isAuthenticated;
	
	private int authenticationCount = 3;

	void Start()
	{
		// Sure fire this object stays around for the Achievements functions call.
		DontDestroyOnLoad(gameObject);
		
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		// Configuration must be initialised before Activate routes Social calls to Play Games.
		PlayGamesPlatform.InitializeInstance(config);
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
		//authenticate/sign in

		Social.localUser.Authenticate(ProcessAuthentication);
	}
	
	void ProcessAuthentication(bool success)
	{
		if (success)
		{
			Debug.Log("Authenticated, checking achievements");
			isAuthenticated = true;
			Social.LoadAchievements(ProcessLoadedAchievements);
		}
		else
			Debug.Log("Failed to authenticate");
	}
	
	void ProcessLoadedAchievements(IAchievement[] achievements)
	{
		if (achievements.Length == 0)
			Debug.Log("Error: no achievements found");
		else
			Debug.Log("Got " + achievements.Length + " achievements");

		// Reports the achievement whether or not any achievements loaded.
		Social.ReportProgress("Achievement01", 100f, result =>
		{
			if (result)
				Debug.Log ("Successfully reported achievement progress");
			else
				Debug.Log("Failed to report achievement");
		}); 
	}
	
	
	public void SendHighScore(int highScore)
	{
		string leaderboardId = "YOUR_LEADERBOARD_ID";

		// A null callback means the result of the score report is never checked.
		Social.ReportScore(highScore, leaderboardId, null);
	}

	public void ShowLeaderboard()
	{
		if (isAuthenticated)
        {
        	PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
        }

        else
        {
            //authenticate/sign in
            if (authenticationCount > 0)
            {
            	authenticationCount--;
				// Sign-in may answer later, so the retry waits for its answer; the count limits it to
				// three attempts.
				Social.localUser.Authenticate(success =>
				{
					ProcessAuthentication(success);
					ShowLeaderboard();
				});
            }
	        
			else {
				// Resetting allows another three tries on the next call.
				authenticationCount = 3;
			}
		}
	}

}
