// Stand-in for Google Play Games: a local player who always signs in, and leaderboards kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				Host.Log("signed in");
				callback(true);
			}
		}

		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

		readonly ILocalUser user = new LocalUser();
		// The last score reported to each board.
		readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public ILocalUser localUser { get { return user; } }

		/// <summary>Makes this platform Social.Active.</summary>
		public static void Activate()
		{
			Social.Active = Instance;
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			scores[board] = score;
			Host.Log("score " + score + " reported to " + board);
			callback(true);
		}

		public void ShowLeaderboardUI()
		{
			if (scores.Count == 0)
			{
				Host.Log("leaderboard: no scores");
			}
			foreach (KeyValuePair<string, long> s in scores)
			{
				Host.Log("leaderboard " + s.Key + ": " + s.Value);
			}
		}

		/// <summary>For the tests: no recorded scores.</summary>
		public static void Reset()
		{
			Instance.scores.Clear();
		}
	}
}
