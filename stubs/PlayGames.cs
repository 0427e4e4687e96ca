// Stand-in for Unity's Social API and the Play Games plug-in, a sign-in and leaderboard service:
// the local player signs in unless a test's own call refuses it, and the boards and achievements
// are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
	}

	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	// Only so that the import in GameCenter.cs resolves; nothing calls it.
	class GameCenterPlatform
	{
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active;

		public static ILocalUser localUser => Active.localUser;

		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);

		public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		// Only a test sets these: RefuseSignIn makes every sign-in fail; HeldSignIns, when set, keeps
		// each sign-in's callback until the test answers it, as the service answers later.
		public static bool RefuseSignIn;
		public static List<Action<bool>> HeldSignIns;

		public static PlayGamesPlatform Instance { get; private set; }

		readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();
		readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

		public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();

		public static void Activate() => Social.Active = Instance;

		public ILocalUser localUser => this;

		public void Authenticate(Action<bool> callback)
		{
			if (HeldSignIns != null)
			{
				HeldSignIns.Add(callback);
				return;
			}
			callback(!RefuseSignIn);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!boards.ContainsKey(board))
			{
				boards[board] = new List<long>();
			}
			boards[board].Add(score);
			callback?.Invoke(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			achievements[achievementID] = progress;
			callback?.Invoke(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback) => callback(achievements.Select(entry => new Achievement(entry.Key, entry.Value)).ToArray());

		public void ShowLeaderboardUI(string board)
		{
			IEnumerable<long> scores = boards.ContainsKey(board) ? boards[board].OrderByDescending(score => score) : Enumerable.Empty<long>();
			Console.WriteLine("Leaderboard " + board + ": " + string.Join(", ", scores));
		}

		record Achievement(string id, double percentCompleted) : IAchievement;
	}
}
