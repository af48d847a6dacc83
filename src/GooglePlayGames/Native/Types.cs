using System;

namespace GooglePlayGames.Native {
/// <summary>
/// Results are reported through the listener's callbacks, not through return values.
/// </summary>
internal interface AppStateClient
{
    void UpdateState(int slot, byte[] data, GooglePlayGames.BasicApi.OnStateLoadedListener listener);

    void LoadState(int slot, GooglePlayGames.BasicApi.OnStateLoadedListener listener);

}
}

namespace GooglePlayGames.BasicApi.SavedGame {

/// The type of data sources for saved game requests.
public enum DataSource {
  /// <summary>
  /// ReadCacheOrNetwork may return cached data. ReadNetworkOnly always goes to the network.
  /// </summary>
  ReadCacheOrNetwork = 0,
  ReadNetworkOnly = 1
}

/// <summary>
/// The resulting status of a SavedGameRequest.
/// </summary>
public enum SavedGameRequestStatus {
  /// <summary>
  /// Only Success is positive, and every failure is negative. The declared order does not follow
  /// the numbers.
  /// </summary>
  InternalError = -2,
  TimeoutError = -1,

  Success = 1,
  AuthenticationError = -3,
  BadInputError = -4,
};

/// <summary>
/// The resulting status of a select UI request.
/// </summary>
public enum SelectUIStatus {
  /// <summary>
  /// InternalError and TimeoutError are -1 and -2 here, the reverse of SavedGameRequestStatus, so
  /// don't convert between the two enums by number.
  /// </summary>
  InternalError = -1,
  TimeoutError = -2,

  SavedGameSelected = 1,
  /// <summary>
  /// UserClosedUI is positive but selects nothing, so a check for greater than 0 does not mean a
  /// game was chosen.
  /// </summary>
  UserClosedUI = 2,
  AuthenticationError = -3,
  BadInputError = -4,
};

/// <summary>
/// Strategy to use when resolving conflicts.
/// </summary>
public enum ConflictResolutionStrategy {
  UseLongestPlaytime = 0,
  UseOriginal = 1,
  UseUnmerged = 2,
};

/// <summary>
/// Signature for a delegate that is handed a conflict between an original and an
/// unmerged saved game, together with the resolver used to settle it.
/// </summary>
public delegate void ConflictCallback(IConflictResolver resolver,
                                      ISavedGameMetadata original,
                                      byte[] originalData,
                                      ISavedGameMetadata unmerged,
                                      byte[] unmergedData);

/// <summary>
/// Interacts with conflict resolution methods.
/// </summary>
public interface IConflictResolver {

/// <summary>
/// Resolves the conflict by choosing the given saved game metadata.
/// </summary>
/// <param name="chosenMetadata">Chosen entry</param>
void ChooseMetadata(ISavedGameMetadata chosenMetadata);
}

/// <summary>
/// Metadata about a saved game.
/// </summary>
public interface ISavedGameMetadata {
/// <summary>
/// Gets a value indicating whether this  <see cref="GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata"/>
/// is open.
/// </summary>
/// <value><c>true</c> if is open; otherwise, <c>false</c>.</value>
bool IsOpen { get; }

/// <summary>
/// Gets the name of the saved game file.
/// </summary>
/// <value>The filename.</value>
string Filename { get; }

/// <summary>
/// Gets the description.
/// </summary>
/// <value>The description.</value>
string Description { get; }

/// <summary>
/// Gets the cover image URL.
/// </summary>
/// <value>The cover image URL.</value>
string CoverImageURL { get; }

/// <summary>
/// Gets the total time played.
/// </summary>
/// <value>The total time played.</value>
TimeSpan TotalTimePlayed { get; }

/// <summary>
/// Gets the last modified timestamp
/// </summary>
/// <value>The last modified timestamp.</value>
DateTime LastModifiedTimestamp { get; }
} // ISavedGameMetadata
}

namespace GooglePlayGames.BasicApi.Multiplayer {
/// <summary>
/// Signature for a function that is invoked with a turn-based match and whether
/// or not the game should launch it automatically.
/// </summary>
public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}

namespace GooglePlayGames.BasicApi {
/// <summary>
/// Signature for a function that is invoked when an invitation to play is
/// received.  The callback will be invoked with the invitation that was received,
/// and whether or not the game should automatically accept the invitation.
/// </summary>
public delegate void InvitationReceivedDelegate(Multiplayer.Invitation invitation, bool shouldAutoAccept);
}

namespace GooglePlayGames {
/// <summary>
/// Signature for callback invoked when the ReportProgress call finishes
/// processing.
/// </summary>
internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
