using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames.BasicApi.SavedGame;


/* gameServicesInitializer needed for initializing google , which need to be instantiate from unity's UI Class
 */
public class gameServicesInitializer : MonoBehaviour
{
		// Use this for initialization
		void Start ()
		{
				// Activate makes Play Games the Social.Active platform. The PlayGamesPlatform
				// casts in gameServicesManager depend on this.
				GooglePlayGames.PlayGamesPlatform.Activate ();
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
}

public class gameServicesManager : GooglePlayGames.BasicApi.OnStateLoadedListener
{
		string mStatusText;
		bool mWaitingForAuth;
	  
		private static gameServicesManager instance;

		void Start ()
		{
				GooglePlayGames.PlayGamesPlatform.Activate ();
		}
		void Update ()
		{
		}
	
		/// <summary>
		/// The one instance is created on the first call and shared after that.
		/// </summary>
		public static gameServicesManager getInstance ()
		{
				if (instance == null)
						instance = new gameServicesManager ();
	  
				return instance;
		}

		/// <summary>
		/// This does nothing if the user is already signed in. The result arrives later in the
		/// callback, and mWaitingForAuth is cleared whether it succeeds or fails.
		/// </summary>
		public void authenticateUser ()
		{
				if (!isUserLoggedIn ()) {
						mWaitingForAuth = true;
						mStatusText = "Authenticating...";
						Debug.Log ("g+ " + mStatusText);
		  
						// Authenticate
						Social.localUser.Authenticate ((bool success) => {
								mWaitingForAuth = false;
								// On Success Load achievements and leaderboard for the user.
								mStatusText = success ? "Successfully authenticated" : "Authentication failed.";
								if (success) {
										Debug.Log ("g+ " + mStatusText);
										Social.LoadAchievements (OnLoadAC);
										Social.LoadAchievementDescriptions(OnLoadACDesc);
								}else{
										Debug.Log("g+ "+mStatusText);
								}
						});
				}
		}
	 
		public string getUserName ()
		{
				if (isUserLoggedIn ()) {
						return Social.localUser.userName;
				}
				return "g+ user not loggedIn ";
		}
	 
		public bool isUserLoggedIn ()
		{
				if (Social.localUser.authenticated)
						return true;
				return false;
		}

		public void signOutUser ()
		{
				if (isUserLoggedIn ()) {
						mStatusText = "Signing out.";
						Debug.Log ("g+ " + mStatusText);
						((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut ();
				}
		}
	 
		public void showLeaderBoardUI ()
		{
				if (isUserLoggedIn ()) {
						Debug.Log ("g+ leaderBoardUI");
						Social.ShowLeaderboardUI ();
				}
		}
 
		public void showAchievementsUI ()
		{
				if (isUserLoggedIn ()) {
						Debug.Log ("g+ ShowAchievementsUI");
						Social.ShowAchievementsUI ();
				}
		}

		public void showSpecificLeaderBoard (string leaderBoardId)
		{   
				((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI (leaderBoardId);
		}
		/// <summary>
		/// When signed out, the score is dropped without notice, and the report result is ignored.
		/// </summary>
		public void postScoreToLeaderboard (string leaderBoardId, int score)
		{
				if (!isUserLoggedIn ()) {
						return;
				}
		 
				Social.ReportScore (score, leaderBoardId, (bool success) => {
				});
		}

		public void unlockAchievement (string achievementId)
		{
				if (!isUserLoggedIn ()) {
						return;
				}
		
				// 100.0 is full progress, which unlocks the achievement.
				Social.ReportProgress (achievementId, 100.0, (bool success) => {
						// handle success or failure
						if (success) {
								Debug.Log ("Achievement Unlocked!");
						} else {
								Debug.Log ("Achievement Unlock Failed!");
						}
				});
		}

		public void OnLoadAC (IAchievement[] achievements)
		{
				Debug.Log ("GPGUI: Loaded Achievements: " + achievements.Length);
		}
		public void OnLoadACDesc (IAchievementDescription[] acDesc)
		{
				Debug.Log ("GPGUI: Loaded Achievement Description: " + acDesc.Length);
		}


		public void saveGameState ()
		{
				
				string myData = "some data to be saved in Google Cloud";
				// Encoding.Unicode is UTF-16 little-endian, at two bytes per character.
				// OnStateLoaded must decode with the same encoding.
				byte[] bt = Encoding.Unicode.GetBytes (myData);

				int slot = 0;

				((GooglePlayGames.PlayGamesPlatform)Social.Active).UpdateState (slot, bt, this);
		}

		public void loadGameState (int slot)
		{
				((GooglePlayGames.PlayGamesPlatform)Social.Active).LoadState (slot, this);
		}
	 
		//		 OnStateSaved
		//		Called after a call to UpdateState. Logs a failed save.
		
		public void OnStateSaved (bool success, int slot)
		{
				if (success) {
				} else {
						Debug.Log ("data saving failed");
				}
		}
	 
		//		 OnStateLoaded
		//		Called after a call to LoadState. On success the data is decoded as a
		//		UTF-16 string and logged; a failure is logged as well.
		
		public void OnStateLoaded (bool success, int slot, byte[] data)
		{
				if (success) {
						// Null data is logged as an empty string.
						string loadedData = data != null ? System.Text.Encoding.Unicode.GetString (data) : string.Empty;
						Debug.Log ("dataLoaded: " + loadedData);
				} else {
						Debug.Log ("data Loading failed");
				}
		}
	 
		//		 OnStateConflict
		//		Called when saving the game state ran into a conflict. The conflict is
		//		logged and no merged data is returned.
		
		public byte[] OnStateConflict (int slot, byte[] local, byte[] server)
		{
				Debug.Log ("conflict occurs");
				return null;
		}
}
