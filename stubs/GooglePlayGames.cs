// Stand-in for the Google Play Games plug-in: no sign-in service here. Authenticate signs in the
// machine's local user; each board's best score, achievements and saved slots are kept in memory for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		static PlayGamesPlatform instance;
		bool signedIn;
		Dictionary<string, long> scores = new Dictionary<string, long>();
		Dictionary<string, double> progress = new Dictionary<string, double>();
		Dictionary<int, byte[]> slots = new Dictionary<int, byte[]>();

		class Achievement : IAchievement, IAchievementDescription { }

		public static PlayGamesPlatform Activate ()
		{
			if (instance == null)
				instance = new PlayGamesPlatform();
			Social.Active = instance;
			return instance;
		}

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return signedIn; } }
		public string userName { get { return Environment.UserName; } }

		public void Authenticate (Action<bool> callback)
		{
			// Sign-in succeeds at once and calls back before returning, whereas the real plug-in
			// answers later and can fail.
			signedIn = true;
			callback(true);
		}

		public void SignOut ()
		{
			signedIn = false;
		}

		public void ReportScore (long score, string board, Action<bool> callback)
		{
			if (!scores.ContainsKey(board) || scores[board] < score)
				scores[board] = score;
			callback(true);
		}

		public void ReportProgress (string achievement, double value, Action<bool> callback)
		{
			progress[achievement] = value;
			callback(true);
		}

		public void LoadAchievements (Action<IAchievement[]> callback)
		{
			callback(progress.Keys.Select(k => new Achievement()).ToArray());
		}

		public void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback)
		{
			callback(progress.Keys.Select(k => new Achievement()).ToArray());
		}

		public void ShowLeaderboardUI ()
		{
			Console.WriteLine("leaderboards: " + scores.Count);
			foreach (string board in scores.Keys)
				ShowLeaderboardUI(board);
		}

		public void ShowLeaderboardUI (string board)
		{
			Console.WriteLine("leaderboard " + board + ": " + (scores.ContainsKey(board) ? scores[board].ToString() : "no scores"));
		}

		public void ShowAchievementsUI ()
		{
			Console.WriteLine("achievements: " + string.Join(", ", progress.Select(p => p.Key + " " + p.Value + "%")));
		}

		public void UpdateState (int slot, byte[] data, BasicApi.OnStateLoadedListener listener)
		{
			slots[slot] = data;
			listener.OnStateSaved(true, slot);
		}

		public void LoadState (int slot, BasicApi.OnStateLoadedListener listener)
		{
			if (slots.ContainsKey(slot))
				listener.OnStateLoaded(true, slot, slots[slot]);
			else
				listener.OnStateLoaded(false, slot, null);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener
	{
		void OnStateSaved (bool success, int slot);
		void OnStateLoaded (bool success, int slot, byte[] data);
		byte[] OnStateConflict (int slot, byte[] localData, byte[] serverData);
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class TurnBasedMatch { }
	public class Invitation { }
}
