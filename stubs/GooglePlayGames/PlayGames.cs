// Stand-in for Unity's Social API and the Google Play Games plugin (a sign-in service): kept in memory, no network.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		class NoUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
			public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
		}
		static readonly ILocalUser noUser = new NoUser();

		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active != null ? Active.localUser : noUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (Active != null) Active.ReportProgress(achievementID, progress, callback); else callback?.Invoke(false);
		}
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (Active != null) Active.ReportScore(score, board, callback); else callback?.Invoke(false);
		}
		public static void ShowAchievementsUI() { Active?.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active?.ShowLeaderboardUI(); }
	}
}

namespace GooglePlayGames
{
	using UnityEngine;
	using UnityEngine.SocialPlatforms;

	public class PlayGamesPlatform : ISocialPlatform
	{
		class User : ILocalUser
		{
			public bool authenticated { get; private set; }
			/// <summary>
			/// Sign-in succeeds at once every time, with no account or prompt, unlike the Google
			/// Play Games plugin, which asks the service and can fail.
			/// </summary>
			public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
		}

		static PlayGamesPlatform instance;
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
		public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

		readonly User user = new User();
		readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

		public ILocalUser localUser { get { return user; } }
		public IDictionary<string, double> Achievements { get { return achievements; } }
		public IDictionary<string, List<long>> Scores { get { return scores; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!SignedIn(callback)) return;
			achievements[achievementID] = progress;
			LogAchievement(achievementID, progress);
			callback?.Invoke(true);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if (!SignedIn(callback)) return;
			double v;
			achievements.TryGetValue(achievementID, out v);
			achievements[achievementID] = v + steps;
			LogAchievement(achievementID, v + steps);
			callback?.Invoke(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!SignedIn(callback)) return;
			List<long> list;
			if (!scores.TryGetValue(board, out list)) scores[board] = list = new List<long>();
			list.Add(score);
			LogScore(board, score);
			callback?.Invoke(true);
		}

		/// <summary>
		/// Instead of opening the Play Games screens, the two Show methods only log what was
		/// stored: every achievement value, and every score of each board in the order reported.
		/// </summary>
		public void ShowAchievementsUI() { foreach (KeyValuePair<string, double> e in achievements) LogAchievement(e.Key, e.Value); }
		public void ShowLeaderboardUI() { foreach (string board in scores.Keys) ShowLeaderboardUI(board); }
		public void ShowLeaderboardUI(string board)
		{
			List<long> list;
			if (scores.TryGetValue(board, out list)) foreach (long s in list) LogScore(board, s);
		}

		bool SignedIn(Action<bool> callback)
		{
			if (user.authenticated) return true;
			callback?.Invoke(false);
			return false;
		}
		static void LogAchievement(string id, double v) { Debug.Log("Achievement " + id + ": " + v.ToString(CultureInfo.InvariantCulture)); }
		static void LogScore(string board, long s) { Debug.Log("Leaderboard " + board + ": " + s); }
	}
}
