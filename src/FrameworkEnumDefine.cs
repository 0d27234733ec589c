/*
 * Collects the game's shared enums and Unity-serializable structs in the global namespace;
 * UnityEngine is imported for the GameObject, AudioClip and Sprite fields in those structs.
 * Several enums end with a Length-style member (Lengh, Lenght, Length). Where values run from 0
 * without gaps, that member equals the count of members before it. List_CharacterSkillSound
 * instead sets Length to one past its highest value. A member with no explicit number takes the
 * previous value plus one, so inserting or reordering such members shifts every later value,
 * Length members included, and changes what any number already stored would mean.
 */
using UnityEngine;

public enum BoxState
{
	Idle,
	Move,
	Stop,
	Broken,
	Spawn,
}

/// <summary>
/// Numbering starts at 1, so default(BoxType), the value of an unset field, is 0 and matches no
/// member.
/// </summary>
public enum BoxType
{
    Box_Normal = 1,
	Box_Candy = 2,
	Box_Bomb = 3,
	Box_Item = 4,
	Box_Jelly = 5,
}

public enum CharacterState
{
	idle,
	move,
	push,
	moveCancel,
	autoMove,
	Damage,
	Dead,
	pushed,
	stun,
	ceremony,
	Revival,
	onIce,
	SkillAction,
	DoingSkill,
	SkillStop,
}

public enum ClimbState
{
	None,
	ClimbUp,
	Wait,
	ChooseDirection,
	Move,
	ClimbDown,
	FallDown,
	End,
}

/// <summary>
/// Opposite directions are negatives of each other, so negating the int value reverses a direction:
/// -(int)Right is -1, which is Left, and None stays 0. The absolute value is 1 for horizontal and 2
/// for vertical.
/// </summary>
public enum Direction
{
	None,
	Right = 1,
	Left = -1,
	Up = 2,
	Down = -2,
}

/// <summary>
/// Values are sparse: only 0, 2, 6 and 7 are named, so any other int cast to this type matches no
/// member.
/// </summary>
public enum FontKind
{
	brown,
	score = 2,
	White_120px = 6,
	pink_Font0,
}

/// <summary>
/// Lengh is 5, because None through TutorialMode take 0 to 4.
/// </summary>
public enum GameMode
{
	None,
	ClassicMode,
	InfinityMode,
	PracticeMode,
	TutorialMode,
	Lengh
}

/// <summary>
/// Every member is numbered explicitly from 0 to 12 in order, so these numbers stay fixed even if
/// lines are moved.
/// </summary>
public enum GameState
{
    Game_Init = 0,
	Game_Ready = 1,
	Game_Play = 2,
	Game_Continue = 3,
	Game_Over = 4,
	Game_Clear = 5,
	Game_Pause = 6,
	Game_Result = 7,
	StageSelect = 8,
	Main = 9,
	Transition = 10,
	Game_Congraturation = 11,
	Game_Review = 12,
}

/// <summary>
/// Values are sparse and grouped (70s, 90s, 110), and GroundHoney is -1. The default 0 matches no
/// member.
/// </summary>
public enum GroundObejctType
{
	GroundHoney = -1,
	
	Ground_Meat = 70,
	Ground_Bone = 71,

	Ground_HoneyJelly = 90,
	Ground_HoneyPot = 91,
	
	Ground_Icecream = 110,
}

/// <summary>
/// [System.Serializable] lets Unity save and show this type-to-object pair when it is held in a
/// serialized field.
/// </summary>
[System.Serializable]
public struct Info_GroundObject
{
	public GroundObejctType _type;
	public GameObject _object;
}

/// <summary>
/// Numbered from 1, so the five Item_Extra members occupy 1 to 5 and 0 is not a member.
/// </summary>
public enum ItemType
{
    Item_Extra_E = 1,
    Item_Extra_X = 2,
    Item_Extra_T = 3,
    Item_Extra_R = 4,
    Item_Extra_A = 5,

	Item_Balloon_Score = 6,
	Item_Balloon_Water = 7,
	Item_Balloon_Mud = 8,

	Item_Power = 9,
	Item_Honey = 10,
	Item_Stun = 11,
    Item_Bonus = 12,
	Item_BonusMaker = 13,
	Item_Balloon_Coin = 14,
}

/// <summary>
/// Starts at 0 and rises by one with no gaps, ending at Skill_Description, which is 49. There is no
/// count member.
/// </summary>
public enum LanguageKind
{
	Required_GoogleAccount = 0,
	FailedLoadData,
	FailedLoadData_CreateNew,	
	FailedLoadData_Retry,
	SuccessedLoadData,
	NoSaveData,
	UnstableNetWork,
	QuitGame,
	LoggedOutGooglePlay,
	Required_Update,
	Blank_GotCoins,
	WatchVideo_Continue,
	FailedLoadVideo,
	GotBonusLife,
	Available_WatchVideo_GetCoins,	
	Push_DailyReward,
	Push_PlayGame,
	Push_PlayGame_Friday,
	Push_PlayGame_Weekend,
	Push_WeeklyRanking,
	Push_Update,
	ClaimedDailyReward,
	Tutorial_0,
	Tutorial_1,
	Tutorial_2,
	Tutorial_3,
	Tutorial_4_0,
	Tutorial_4_1,
	Tutorial_5,
	Popup_TermsofService,
	Popup_PrivacyPolicy,
	Popup_Seemore,
	Popup_Agree,
	Loading_LoadGame,
	Loading_LoadGameResources,
	Loading_CheckGameVersion,
	Loading_CheckLogin,
	Loading_LoadSoundData,
	Loading_LoadPlayerData,
	Loading_LoadGameData,
	Loading_LoadSuccessed,
	MainBalloon_Video,
	MainBalloon_Pick,
	MainBalloon_Character,
	MainBalloon_Achieve,
	MainBalloon_Ranking,
	Popup_SaveStage,
	WatchVideo_EarnCoins,
	Skill,
	Skill_Description,
}

public enum LanguageTextureKind
{
	Btn_OK,
	Btn_Close,
	Btn_Back,
	Btn_Yes,
	Btn_No,
	Settings_Music,
	Settings_Sound,
	Settings_Vibration,
	Settings_Facebook,
	Settings_PrivacyPolicy,
	Main_Btn_ClassicMode_Active,
	Main_Btn_ClassicMode_Default,
	Main_Btn_InfiniteMode_Active,
	Main_Btn_InfiniteMode_Default,
	Main_Btn_PracticeMode_Active,
	Main_Btn_PracticeMode_Default,
	Main_Btn_HowToPlay_Active,
	Main_Btn_HowToPlay_Default,
	Game_UI_Stage,
	Game_UI_Wave,
	Game_Stage,
	Game_Wave,
	Game_Ready,
	Game_Go,
	Game_Complete,
	Game_Gameover,
	Game_Boom,
	Game_Combo,
	Game_Hurryup,
	Game_Result_Bonus,
	Game_Result_PlayTime,
	Game_Result_Score,
	Game_Continue,
	Game_Continue_Ex,
	Game_Pause,
	Game_Pause_Home,
	Game_Pause_Play,
	Game_Pause_Retry,
	PracticeMode_Stage,
	PracticeMode_Ex,
	HowToPlay_Title_Mode,
	HowToPlay_Title_Item,
	HowToPlay_TitleEx_Mode,
	HowToPlay_TitleEx_Item,
	HowToPlay_Names_Acorn,
	HowToPlay_Names_Bomb,
	HowToPlay_Names_Candy,
	HowToPlay_Names_Honey,
	HowToPlay_Names_Jelly,
	HowToPlay_Names_Meat,
	HowToPlay_Names_Potion,
	HowToPlay_Names_Stun,
	HowToPlay_Names_CoinBalloon,
	HowToPlay_Names_ExtraBalloon,
	HowToPlay_Names_MudBalloon,
	HowToPlay_Names_PointBalloon,
	HowToPlay_Names_WaterBalloon,
	HowToPlay_Names_ClassicMode,
	HowToPlay_Names_InfiniteMode,
	HowToPlay_Names_PracticeMode,
	HowToPlay_Ex_Acorn,
	HowToPlay_Ex_Bomb,
	HowToPlay_Ex_Candy,
	HowToPlay_Ex_Honey,
	HowToPlay_Ex_Jelly,
	HowToPlay_Ex_Meat,
	HowToPlay_Ex_Potion,
	HowToPlay_Ex_Stun,
	HowToPlay_Ex_CoinBalloon,
	HowToPlay_Ex_ExtraBalloon,
	HowToPlay_Ex_MudBalloon,
	HowToPlay_Ex_PointBalloon,
	HowToPlay_Ex_WaterBalloon,
	HowToPlay_Ex_ClassicMode,
	HowToPlay_Ex_InfiniteMode,
	HowToPlay_Ex_PracticeMode,
	Btn_Character,
	Btn_Select,
	Game_Result_Total,
	Game_ScoreCombo,
	Game_Congratulations,
	Popup_Review,
	Popup_GameLoad_Load,
	Popup_GameLoad_New,
	Popup_GameLoad_Notice,
	Game_Continue_Notice,	
	Game_Continue_Save,	
	Game_Continue_SaveNotice,	
	PickCharacter_Notice,	
	Game_UI_Tutorial,
 	Btn_Tutorial,
	TryAgain,
	Game_ContinueCount_Notice,
	/// <summary>
	/// Equals the number of texture kinds above it, because they run from 0 with no gaps.
	/// </summary>
	Lenght,

}

public enum List_BGM
{
	BGM_Main,
	BGM_Main_Loop,
	BGM_Game_Forest,
	BGM_Game_Desert,
	BGM_Game_Snow,
	BGM_Game_Magma,
	BGM_PartyTime,
	BGM_Faster,
	BGM_Infinite,
	BGM_Congraturation,
	BGM_Congraturation_Loop,
	BGM_Congraturation_Jp,
    BGM_BonusTime,
	/// <summary>
	/// Length is 13: one per track, from BGM_Main at 0 to BGM_BonusTime at 12.
	/// </summary>
	Length,
}
/// <summary>
/// Values match the number in each name, except Skill_1_1, which is 2. Gaps such as 3 to 9 and 12
/// to 19 match no member.
/// </summary>
public enum List_CharacterSkillSound
{
	Skill_0 = 0,
	Skill_1 = 1,
	Skill_1_1 = 2,	

	Skill_10 = 10,
	Skill_11 = 11,

	Skill_20 = 20,
	Skill_21 = 21,

	Skill_30 = 30,
	Skill_31 = 31,

	Skill_40 = 40,
	Skill_41 = 41,

	Skill_50 = 50,
	Skill_51 = 51,

	Skill_60 = 60,
	Skill_61 = 61,

	Skill_70 = 70,
	Skill_71 = 71,

	Skill_80 = 80,
	Skill_81 = 81,

	Skill_90 = 90,
	Skill_91 = 91,

	Skill_100 = 100,
	Skill_101 = 101,

	Skill_110 = 110,
	Skill_111 = 111,

	Skill_120 = 120,
	Skill_121 = 121,

	/// <summary>
	/// This is one past the highest value, 121, rather than the count of 27 named sounds. A table
	/// sized by Length therefore has a slot at every member's value, with unused slots in the gaps.
	/// </summary>
	Length = 122,
}

/// <summary>
/// Values are dense from 0 to 25 and are not the number in the name: Character_N0 is 2×N and
/// Character_N1 is 2×N+1. For example, Character_50 is 10 and Character_121 is 25, which leaves
/// Length at 26.
/// </summary>
public enum List_CharacterSound
{
	Character_0  = 0,
	Character_1  = 1,

	Character_10 = 2,
	Character_11 = 3,

	Character_20 = 4,
	Character_21 = 5,

	Character_30 = 6,
	Character_31 = 7,

	Character_40 = 8,
	Character_41 = 9,

	Character_50 = 10,
	Character_51 = 11,

	Character_60 = 12,
	Character_61 = 13,

	Character_70 = 14,
	Character_71 = 15,

	Character_80 = 16,
	Character_81 = 17,

	Character_90 = 18,
	Character_91 = 19,

	Character_100 = 20,
	Character_101 = 21,

	Character_110 = 22,
	Character_111 = 23,

	Character_120 = 24,
	Character_121 = 25,

	Length = 26,
}

public enum List_EffectSound
{
	UserDie,
	UserPush,
	UserStun,
	UserRevival,
	Bonus,
	ScoreBonus,
	MobDie,
	MobAngry,
	MobPush,
	MobShoot,
	MobCreateBox,
	IncreaseScore,
	BoxStop,
	BoxStop_Kill,
	BoxBroken,
	BoxBomb,
	PartyTime,
	ExtraEat,
	ExtraComplete,
	ExtraBonus,
	ItemEat,
	GameReady,
	GameOver,
	GameClear,
	InfiniteWave,
	Button_00,
	Button_01,
	Count,
	Count_Short,
	Combo,
	Push_Bomb,
	Bomb_Fire,
	Bomb_Fire2,
	CandyStop,
	CandyEffect,
	CandyDontMove,
	EffectStart,
	LastKill,
	BalloonSpawn,
	BalloonDestroy,
	UserStun2,
	Box_Jelly,
	EffectFeverVoice,
	PauseCount_01,
	PauseCount_02,
	PauseCount_03,
	Congraturation_FireWork_Star,
	japanese_GameReady,
	japanese_GameOver,
	japanese_GameClear,
    japanese_PowerUp,
    japanese_No,
	EatBonus,
	CoinEffect,
	Select,
	SkillCount,
	Length,
}

public enum MainBtnKind
{
	ClassicMode,
	InfiniteMode,
	PracticeMode,
	HowToPlay,
}

/// <summary>
/// Lengh is 4, one per map kind above it.
/// </summary>
public enum MapKind
{
	Forest_001,
	Desert_001,
	Snow_001,
	Magma_001,
	Lengh,
}

/// <summary>
/// Starts at 1, so 0 matches no member.
/// </summary>
public enum MobAttackType
{
	Normal = 1,
	Shoot  = 2,
	PushBox = 3,
	MoveAndPushBox = 4, // 이동하며 박스 밀기
}

public enum MobCondition
{
	Normal,
	Stun,
	Angry,
	Mad,	
	Escape,
}
/// <summary>
/// Explicit numbers run from -4 to 13 without gaps, with Idle at 0. The four states before it are
/// negative, and default(MobState) is Idle.
/// </summary>
public enum MobState
{
	StopAndIdle = -4,
	None  = -3,
	Hide  = -2,
	ComeOut = -1,
	Idle  = 0,
	Move  = 1,
	ChooseDirection = 2,
	Pushed = 3,
	Dead = 4,
	Stun  = 5,
	Angry = 6,
	Mad = 7,
	Attack = 8,
	ClimbBox = 9,
	Wait = 10,
	JumpReady = 11,
	Jump = 12,
	Ceremony = 13,
}

/// <summary>
/// None is 0, so an unset PopupKind reads as None. The other members count up from 1.
/// </summary>
public enum PopupKind
{
	None = 0,
	LoadSuccessfully,
	LoadFailed,
	LoadFailedTryAgain, 
	LoadFailedCreateNewData,
	WarningNetwork,
	QuitGame,
	NeedGoogleLogin,
	NeedToUpdate,
	WatchVideo_EarnCoin,
	WatchVideo_EarnCoin_Complete,	
	WatchVideo_Continue,
	WatchVideo_Continue_Complete,
	Fail_LoadVideo,
	DailyReward,
	EarnCoin,
}

[System.Serializable]
public struct ResourceInfo
{
	public string name;
	public GameObject obj;
	public int size;
}

public enum SceneKind
{
	Scene_01_Main,
	Scene_02_Game,
	Scene_03_StageSelect,
	Scene_04_HowToPlay,
	Scene_05_CharacterSelect,
	Scene_06_OpenCharacterBox,
	Length
}

[System.Serializable]
public struct SoundResourceCharacterSkill_Info
{
	public string _name;
	public List_CharacterSkillSound _kind;
	public AudioClip _clip;
}

/// <summary>
/// The kind and _name are separate fields, so nothing here keeps them consistent with each other or
/// with the clip.
/// </summary>
[System.Serializable]
public struct SoundResourceCharacter_Info
{
	public string _name;
	public List_CharacterSound _kind;
	public AudioClip _clip;
}

public enum SpawnItemType
{
	SpawnExtra,
	SpawnItemBalloon,
	SpawnCoinBalloon,
}

/// <summary>
/// Pairs a MapKind with a Sprite; nothing in the struct stops two entries from sharing the same map
/// kind.
/// </summary>
[System.Serializable]
public struct SpriteResourceInfo
{
	public MapKind mapkind;
	public Sprite sprite;
}

public enum StageButtonState
{
	Clear,
	Challenge,
}

public enum State_Progress
{
	None,
	Doing,
	Fail,
	Success
}

/// <summary>
/// The named languages carry the same numbers as the matching UnityEngine.SystemLanguage members,
/// so a cast between the two keeps the language. Last, at 24, sits one above Korean, the highest
/// named value.
/// </summary>
public enum SystemLanguageKind
{
	Chinese = 6,
	English = 10,
	French = 14,
	German = 15,
	Japanese = 22,
	Korean = 23,
	Last = 24,
}

public enum UserSkillType
{
	Hide,
	Fire,
	Range,
	Create,
	Speed,	
}
