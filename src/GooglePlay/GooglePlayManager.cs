/*
 * Holds the Google Play identifiers the game refers to: the app's package name, two leaderboard
 * IDs and the achievement IDs. All are compile-time string constants in one static class, grouped
 * by the section comments. The class has no state and no methods, so reading any field has no side
 * effects.
 */
namespace GooglePlay {
	/// <summary>
	/// Because these are const, each value is copied into every compiled caller, so after editing
	/// one, the assemblies that use it must be rebuilt to pick up the change.
	/// </summary>
	public static class GooglePlayManager
	{
		public const string package_name = "com.ObnoTix.BugsBox";
		/// <summary>
		/// Each leaderboard ID is an opaque string; nothing in this class ties it to a game mode or
		/// checks its format.
		/// </summary>
		public const string leaderboard_classicmode = "YOUR_LEADERBOARD_ID_CLASSICMODE";
		public const string leaderboard_infinitymode = "YOUR_LEADERBOARD_ID_INFINITYMODE";
		public const string achievement_platinum ="YOUR_ACHIEVEMENT_ID_PLATINUM";
		// stage

		public const string achievement_stage_adventurer = "YOUR_ACHIEVEMENT_ID_STAGE_ADVENTURER";
		public const string achievement_stagebeginner ="YOUR_ACHIEVEMENT_ID_STAGEBEGINNER";
		public const string achievement_stage_master = "YOUR_ACHIEVEMENT_ID_STAGE_MASTER";

		// map
		public const string achievement_play_on_the_grass = "YOUR_ACHIEVEMENT_ID_PLAY_ON_THE_GRASS";
		public const string achievement_play_in_the_desert = "YOUR_ACHIEVEMENT_ID_PLAY_IN_THE_DESERT";
		public const string achievement_play_on_the_ice_hill = "YOUR_ACHIEVEMENT_ID_PLAY_ON_THE_ICE_HILL";
		public const string achievement_play_on_the_volcanic_field = "YOUR_ACHIEVEMENT_ID_PLAY_ON_THE_VOLCANIC_FIELD";

		// score

		public const string achievement_achieve_10000_points= "YOUR_ACHIEVEMENT_ID_ACHIEVE_10000_POINTS";
		/// <summary>
		/// These are strings, so the point thresholds in their names cannot be read as numbers
		/// here; any threshold check must keep its own values.
		/// </summary>
		public const string achievement_achieve_50000_points= "YOUR_ACHIEVEMENT_ID_ACHIEVE_50000_POINTS";
		public const string achievement_achieve_100000_points= "YOUR_ACHIEVEMENT_ID_ACHIEVE_100000_POINTS";

		public const string achievement_bug_hunter  = "YOUR_ACHIEVEMENT_ID_BUG_HUNTER";
		public const string achievement_true_bug_hunter = "YOUR_ACHIEVEMENT_ID_TRUE_BUG_HUNTER";

		public const string achievement_ladybughunter= "YOUR_ACHIEVEMENT_ID_LADYBUGHUNTER";
		public const string achievement_fireanthunter= "YOUR_ACHIEVEMENT_ID_FIREANTHUNTER";
		public const string achievement_stag_beatlehunter= "YOUR_ACHIEVEMENT_ID_STAG_BEATLEHUNTER";
		public const string achievement_fireflyhunter = "YOUR_ACHIEVEMENT_ID_FIREFLYHUNTER";

		public const string achievement_boom = "YOUR_ACHIEVEMENT_ID_BOOM";
		public const string achievement_boooooom  = "YOUR_ACHIEVEMENT_ID_BOOOOOOM";
		public const string achievement_kaboooooooom  = "YOUR_ACHIEVEMENT_ID_KABOOOOOOOOM";
		public const string achievement_i_like_stunning  = "YOUR_ACHIEVEMENT_ID_I_LIKE_STUNNING";


		// candybox //

		public const string achievement_candybox_beginner = "YOUR_ACHIEVEMENT_ID_CANDYBOX_BEGINNER";
		public const string achievement_candybox_lover = "YOUR_ACHIEVEMENT_ID_CANDYBOX_LOVER";
		public const string achievement_candybox_master = "YOUR_ACHIEVEMENT_ID_CANDYBOX_MASTER";

		public const string achievement_step_on_bugs = "YOUR_ACHIEVEMENT_ID_STEP_ON_BUGS";
		
		public const string achievement_water_play = "YOUR_ACHIEVEMENT_ID_WATER_PLAY";
		public const string achievement_mud_play = "YOUR_ACHIEVEMENT_ID_MUD_PLAY";

		public const string achievement_extra_beginner = "YOUR_ACHIEVEMENT_ID_EXTRA_BEGINNER";
		public const string achievement_extra_collector = "YOUR_ACHIEVEMENT_ID_EXTRA_COLLECTOR";
		public const string achievement_extra_master = "YOUR_ACHIEVEMENT_ID_EXTRA_MASTER";
	
		// infinite //
		public const string achievement_infinite_beginner = "YOUR_ACHIEVEMENT_ID_INFINITE_BEGINNER";

		/// <summary>
		/// The class has no arrays or lookups, so adding an ID means adding another named constant,
		/// and code that goes through all achievements must list each one.
		/// </summary>
		public const string achievement_box_breaker = "YOUR_ACHIEVEMENT_ID_BOX_BREAKER"; 

		public const string achievement_true_box_breaker = "YOUR_ACHIEVEMENT_ID_TRUE_BOX_BREAKER";

		public const string achievement_jelly_breaker = "YOUR_ACHIEVEMENT_ID_JELLY_BREAKER";


		public const string achievement_box_sweeper= "YOUR_ACHIEVEMENT_ID_BOX_SWEEPER";
		public const string achievement_true_box_sweeper = "YOUR_ACHIEVEMENT_ID_TRUE_BOX_SWEEPER";

		public const string achievement_ice_skate_beginner= "YOUR_ACHIEVEMENT_ID_ICE_SKATE_BEGINNER";
		public const string achievement_ice_skate_amature= "YOUR_ACHIEVEMENT_ID_ICE_SKATE_AMATURE";
		public const string achievement_ice_skate_master= "YOUR_ACHIEVEMENT_ID_ICE_SKATE_MASTER";



		/// <summary>
		/// Like every constant here, this is a plain string with no link to the rule that unlocks
		/// it.
		/// </summary>
		public const string achievement_3_combo= "YOUR_ACHIEVEMENT_ID_3_COMBO";
	}
}
