// Stand-in for the Google Play Games plug-in (a sign-in service, not rebuilt): Activate makes it
// Social.Active; Authenticate signs in and answers true; ReportScore keeps the best per board and
// answers true (false when not signed in); the UI calls log the boards; SignOut signs out.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		static bool signedIn;
		static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public static bool DebugLogEnabled { get; set; }

		/// <summary>Test hook: the best score kept per board.</summary>
		public static IReadOnlyDictionary<string, long> Scores
		{
			get { return new ReadOnlyDictionary<string, long>(scores); }
		}

		public static PlayGamesPlatform Instance
		{
			get {
				if (instance == null) instance = new PlayGamesPlatform();
				return instance;
			}
		}

		readonly LocalUser user = new LocalUser();

		PlayGamesPlatform() { }

		public static void InitializeInstance(PlayGamesClientConfiguration config)
		{
			instance = new PlayGamesPlatform();
			Debug.Log("[PlayGames] instance initialised");
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			Debug.Log("[PlayGames] activated");
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public void SignOut()
		{
			signedIn = false;
			Debug.Log("[PlayGames] signed out");
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!signedIn) {
				Debug.Log("[PlayGames] ReportScore " + score + " to " + board + ": not signed in");
				callback?.Invoke(false);
				return;
			}
			long best;
			if (!scores.TryGetValue(board, out best) || score > best) scores[board] = score;
			Debug.Log("[PlayGames] ReportScore " + score + " to " + board + ", best " + scores[board]);
			callback?.Invoke(true);
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("[PlayGames] leaderboards:" + BoardList());
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("[PlayGames] achievements; boards:" + BoardList());
		}

		static string BoardList()
		{
			if (scores.Count == 0) return " (none)";
			string s = "";
			foreach (KeyValuePair<string, long> kv in scores) s += " " + kv.Key + "=" + kv.Value;
			return s;
		}

		internal static void Reset()
		{
			DebugLogEnabled = false;
			instance = null;
			signedIn = false;
			scores.Clear();
		}

		class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				signedIn = true;
				Debug.Log("[PlayGames] signed in as " + userName);
				callback?.Invoke(true);
			}

			public bool authenticated { get { return signedIn; } }
			public string userName { get { return "Player"; } }
			public string id { get { return "player-0001"; } }
			public bool underage { get { return false; } }
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		PlayGamesClientConfiguration() { }

		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	// Only makes the namespace exist: DMOGameManager has a using for it and calls nothing in it.
	public interface ISavedGameClient { }
}
