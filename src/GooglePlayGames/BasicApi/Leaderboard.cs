namespace GooglePlayGames.BasicApi {
	using UnityEngine;

	/// <summary>
	/// Helper class for defining leaderboard queries.
	/// </summary>
	public enum LeaderboardStart {
		///<summary>
		/// Request scores starting from the first, most score.
		///</summary>
		TopScores = 1,
		/// <summary>
		/// Query for scores centralized around the player.
		/// </summary>
		PlayerCentered = 2,
	};

	/// <summary>
	/// Helper class for defining leaderboard queries.
	/// </summary>
	public enum LeaderboardTimeSpan {
		/// <summary>
		/// Time period representing the last 24 hours.
		/// </summary>
		Daily = 1,

		/// <summary>
		/// Time period representing the last 7 days.
		/// </summary>
		Weekly = 2,

		/// <summary>
		/// Time period representing all time.
		/// </summary>
		AllTime = 3,
	};

	/// <summary>
	/// Helper class for defining leaderboard queries.
	/// </summary>
	public enum LeaderboardCollection {
		/// <summary>
		/// The public leaderboard collection.
		/// </summary>
		Public = 1,

		/// <summary>
		/// The social leaderboard collection. This
		/// leaderboard collection queries for scores for the signed in player and it's social graph.
		/// </summary>
		Social = 2,
	};
}
