/*
 * Gathers the game's shared pieces: a static purchase flow, constant tables and keys, localized
 * text and font lookup, and serializable map cell data. A purchase goes through StartPurchase,
 * which stores the callbacks, shows the lock screen and asks InAppManager to buy; OnPurchaseResult
 * later runs one callback and releases the lock. Language tables keep one entry per
 * SystemLanguage, and LanguageManager.LoadResources picks the entry for
 * CharacterUnlockRules.defaultLanguage into static fields that the lookup methods read.
 * MapSaveUnit holds one grid cell's values, and MapSaveUnitColumn pre-fills an array of them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;


/// <summary>
/// Purchase state lives in static fields, so one purchase is tracked at a time; a second
/// StartPurchase before the result arrives replaces the stored product id and callbacks.
/// </summary>
public class PurchaseFlow {

	public static string productId;
	private static VoidDelegate onSuccess;
	private static VoidDelegate onFail;

	/// <summary>
	/// Set by StartPurchase and cleared only in OnPurchaseResult, so it stays true until a result
	/// string is delivered.
	/// </summary>
	public static bool isPurchasing;

	public static Dictionary<string, StringPair>	ProductCache = null;

	/// <summary>
	/// Reruns both CharacterNames loads, keys first and then localized prices.
	/// </summary>
	public static void Retry() {
		CharacterNames.LoadCharacterKeys();
		CharacterNames.LoadLocalizedPrices();
	}

	/// <summary>
	/// Matching is a case-sensitive substring test, so any result containing "Success" counts as
	/// success and every other string takes the fail path. The lock screen is hidden and the flag
	/// cleared in both cases, after the callback has run. The stored callbacks stay set until the
	/// next StartPurchase overwrites them.
	/// </summary>
	public static void OnPurchaseResult(string result) {

		if (result.Contains ("Success")) {
			
			if(onSuccess != null)	onSuccess.Invoke();

		} else {

			if(onFail != null) onFail.Invoke();
		}

		PopUpManager.Instance.HideLockScreen ();
		isPurchasing = false;
	}

	/// <summary>
	/// The callbacks and id are stored before BuyProduct is called, so they are already in place if
	/// the result comes back during that call. Either callback may be null; OnPurchaseResult checks
	/// before invoking.
	/// </summary>
	public static void StartPurchase(VoidDelegate successCallback, VoidDelegate failCallback, string id)
    {
		isPurchasing = true;
		productId = id;
		onSuccess = successCallback;
		onFail = failCallback;

		PopUpManager.Instance.ShowLockScreen();
		InAppManager.Instance.BuyProduct (productId);
	}
}

public static class GameConfig {

	public static readonly string PrivacyPolicyUrl = "http://www.studio.example/privacypolicy/mobile/?tab=privacy";
	public static readonly string TermsOfServiceUrl = "http://www.studio.example/privacypolicy/mobile/?tab=terms";
	public static readonly string BundleId = "com.ObnoTix.BugsBox";

	/// <summary>
	/// Upper stage bound used by GetMapKind for the last map kind.
	/// </summary>
	public static readonly int MaxMapValue = 100;

	/// <summary>
	/// MapSaveUnitColumn sizes its cell array from MapWidth, so changing it changes the length of
	/// every new column.
	/// </summary>
	public static readonly int MapWidth = 18;
	public static readonly int MapHeight = 12;

	public static readonly float GizmoGridX = 7.0F;
	public static readonly float GizmoGridZ = 5.0F;
	public static readonly float[] NormalMobIdleTimes = new float[] { 0.5F, 0.3F};

	public static readonly int[] MaxIntelligenceValues = new int[]{ 20, 15, 10};
	public static readonly int[] MaxGourmetValues = new int[]{ 30, 20, 10};

	/// <summary>
	/// Inclusive last stages of each map range, checked in ascending order by GetMapKind.
	/// </summary>
	static readonly int ForestLastStage = 25;
	static readonly int DesertLastStage = 50;
	static readonly int SnowLastStage = 75;

	public static readonly int VideoCooldownMinutes = 5;
	public static readonly int AdRewardCoins = 5;
	public static readonly int DailyRewardCoins = 7;

	/// <summary>
	/// Four ints per row, 100 rows in all; nothing in this class reads it.
	/// </summary>
	public static readonly int[,] MobCountTable = new int[,]
	{
		{5, 0, 0, 0},
		{5, 0, 0, 0},
		{4, 1, 0, 0},
		{4, 0, 1, 0},
		{3, 2, 0, 0},
		{3, 1, 1, 1},
		{3, 0, 2, 1},
		{2, 3, 0, 1},
		{2, 2, 1, 1},
		{2, 1, 2, 1},
		{3, 2, 1, 1},
		{3, 3, 0, 1},
		{3, 1, 2, 1},
		{2, 3, 1, 1},
		{2, 4, 0, 1},
		{5, 1, 0, 1},
		{5, 0, 1, 1},
		{4, 1, 1, 1},
		{4, 0, 2, 1},
		{3, 3, 0, 1},
		{4, 2, 1, 1},
		{4, 1, 2, 1},
		{4, 0, 3, 1},
		{4, 3, 0, 1},
		{3, 2, 2, 1},
		{5, 1, 0, 2},
		{5, 0, 1, 2},
		{4, 2, 0, 2},
		{4, 1, 1, 2},
		{4, 0, 2, 2},
		{3, 3, 0, 2},
		{3, 2, 1, 2},
		{3, 1, 2, 2},
		{3, 0, 3, 2},
		{2, 2, 2, 2},
		{3, 0, 2, 3},
		{2, 0, 3, 3},
		{2, 1, 2, 3},
		{2, 2, 1, 3},
		{2, 3, 0, 3},
		{1, 2, 2, 3},
		{1, 1, 3, 3},
		{1, 0, 4, 3},
		{1, 4, 0, 3},
		{3, 1, 0, 4},
		{3, 0, 1, 4},
		{2, 1, 1, 4},
		{2, 2, 0, 4},
		{2, 0, 2, 4},
		{2, 1, 1, 4},
		{1, 2, 1, 4},
		{1, 1, 2, 4},
		{1, 3, 0, 4},
		{1, 0, 3, 4},
		{0, 0, 4, 4},
		{0, 4, 0, 4},
		{0, 2, 2, 4},
		{0, 1, 3, 4},
		{0, 3, 1, 4},
		{0, 4, 0, 4},
		{2, 1, 0, 5},
		{2, 0, 1, 5},
		{1, 1, 1, 5},
		{1, 0, 2, 5},
		{1, 2, 0, 5},
		{0, 0, 3, 5},
		{0, 3, 0, 5},
		{0, 2, 1, 5},
		{0, 1, 2, 5},
		{3, 0, 0, 5},
		{2, 0, 0, 6},
		{1, 1, 0, 6},
		{1, 0, 1, 6},
		{0, 1, 1, 6},
		{1, 1, 0, 6},
		{0, 2, 0, 6},
		{0, 1, 1, 6},
		{0, 0, 2, 6},
		{1, 0, 1, 6},
		{0, 2, 0, 6},
		{1, 0, 0, 7},
		{0, 1, 0, 7},
		{0, 0, 1, 7},
		{0, 1, 0, 7},
		{1, 0, 0, 7},
		{0, 2, 0, 6},
		{1, 0, 1, 6},
		{0, 0, 2, 6},
		{0, 1, 0, 7},
		{0, 0, 0, 8},
		{0, 1, 0, 7},
		{0, 0, 1, 7},
		{0, 1, 0, 7},
		{0, 0, 1, 7},
		{0, 0, 0, 8},
		{0, 0, 1, 7},
		{0, 1, 0, 7},
		{0, 0, 1, 7},
		{0, 1, 0, 7},
		{0, 0, 0, 8}
	};

	/// <summary>
	/// Ranges are checked from lowest to highest, so each test only needs an upper bound: stage 25
	/// gives Forest, 26 gives Desert, 60 gives Snow, 76 through 100 give Magma. Zero and negative
	/// stages fall into the first test and give Forest, and any stage above MaxMapValue also
	/// returns Forest.
	/// </summary>
	public static MapKind GetMapKind(int stage) {
		if (stage <= ForestLastStage) 
			return MapKind.Forest_001;
		
		if (stage <= DesertLastStage) 
			return MapKind.Desert_001;
		
		if (stage <= SnowLastStage) 
			return MapKind.Snow_001;
		
		if (stage <= MaxMapValue) 
			return MapKind.Magma_001;

		return MapKind.Forest_001;
	}
}
public static class StringKeys {

	public static readonly string MusicVolumeKey = "MusicVolume";
	public static readonly string SoundsVolumeKey = "SoundsVolume";
	public static readonly string VibrateVolumeKey = "VibrateVolume";

	public static readonly string ButtonNormal = "Button_Normal";
	public static readonly string ButtonSelecting = "Button_Selecting";

	public static readonly string GameManagerName = "GameManager";
	public static readonly string GameManagerPath = "_Resources/Prefabs/DontDestroyManager/GameManager";

	public static readonly string CharacterNumber = "CharacterNumber";
	public static readonly string DeadReady = "DeadReady";
	public static readonly string State = "State";
	public static readonly string Character = "Character";
	public static readonly string SpeedKey = "Speed";

	public static readonly string EffectEat = "Effect_Eat";
	public static readonly string EffectEatBonus = "Effect_EatBonus";

	public static readonly string ScorePointKor = "ScorePoint_Kor";
	public static readonly string ScorePointJp = "ScorePoint_Jp";
	public static readonly string ScorePoint = "ScorePoint";

	public static readonly string Bullet = "Bullet_001";

	/// <summary>
	/// Underscore and FormatPattern are separate from the keys they are combined with;
	/// FormatPattern joins two values with nothing between them.
	/// </summary>
	public static readonly string Underscore = "_";
	public static readonly string FormatPattern = "{0}{1}";

	public static readonly string TrophyAwardAll = "trophyAwardAll";
	public static readonly string ClearStage = "clearStage";
	public static readonly string BestWave = "bestWave";

	public static readonly string CountKillMobs = "count_KillMobs";
	public static readonly string CountKillLadyBug = "count_KillLadyBug";
	public static readonly string CountKillStagbeetle = "count_KillStagbeetle";
	public static readonly string CountKillFireFly = "count_KillFireFly";
	public static readonly string CountKillFireAnt = "count_KillFireAnt";

	public static readonly string CountUseBomb = "count_UseBomb";
	public static readonly string CountUseStun = "count_UseStun";
	public static readonly string CountUseCandyBox = "count_UseCandyBox";

	public static readonly string CountStepOnBugs = "count_StepOnBugs";
	public static readonly string CountUseWaterBalloon = "count_UseWaterBalloon";
	public static readonly string CountUseMudBalloon = "count_UseMudBalloon";

	public static readonly string CountEatExtraBalloon = "count_EatEXTRABalloon";
	public static readonly string CountMakeExtra = "count_MakeEXTRA";

	public static readonly string CountBreakNormalBox = "count_BreakNormalBox";
	public static readonly string CountBreakJellyBox = "count_BreakJellyBox";
	public static readonly string CountBreakAllBox = "count_BreakAllBox";

	public static readonly string CountWalkOnIceTile = "count_WalkOnIceTile";
	public static readonly string CountThreeCombo = "count_ThreeCombo";

    public static readonly string AniPopupShow = "Ani_PopupShow";

    public static readonly string EffectTextHurryup = "Effect_TextHurryup";

	public static readonly string EffectTextBoomName = "EffectText_Boom";

	public static readonly string EffectTextBoomSpaced = "Effect_Text_Boom";
	public static readonly string EffectTextComboSolo = "Effect_Text_Combo_Solo";
	public static readonly string EffectBoxBroken = "Effect_BoxBroken";
	public static readonly string EffectMobDieBlood = "Effect_MobDieBlood";
	public static readonly string EffectShot = "Effect_Shot";

}

public class CharacterInfoLanguageDataObject : MonoBehaviour
{
	public SystemLanguageKind	_kind;

	public List<CharacterInfoLanguageDatas> dataList = new List<CharacterInfoLanguageDatas>();

	/// <summary>
	/// Both sides are cast to int, so the kind matches an entry whose SystemLanguage has the same
	/// numeric value. If there is none the English entry is used, then the first entry; an empty
	/// list gives null. For example, with only English and Korean entries, a Japanese request
	/// returns English.
	/// </summary>
	public CharacterInfoLanguageDatas FindByKind(SystemLanguageKind  kind)
	{
		CharacterInfoLanguageDatas result = dataList.Find(x => (int)x.language == (int)kind);

        if(result == null)
            result = dataList.Find (x => x.language == SystemLanguage.English);
        
        if(result == null && dataList.Count >0)
			result = dataList[0];

		return result;
	}
}

[System.Serializable]
public class CharacterInfoLanguageDataTable : GenericData <CharacterInfoLanguageDataTable>
{
	/// <summary>
	/// Scene component that PushToDataObject writes into; it may be null until set.
	/// </summary>
	public CharacterInfoLanguageDataObject _object;

	public List<CharacterInfoLanguageDatas>	dataList = new List<CharacterInfoLanguageDatas>();

	protected override void OnCreate()
	{

	}

	public override void Init()
	{

	}

	/// <summary>
	/// A null list is replaced with an empty one here, so Count returns 0 rather than throwing.
	/// </summary>
	public override int Count 
	{
		get { 
			if(dataList == null) {
				dataList	= new List<CharacterInfoLanguageDatas> ();
			}

			return dataList.Count;
		}
	}

	/// <summary>
	/// Exact match on language with no fallback, unlike FindByKind on the component; a missing
	/// language returns null.
	/// </summary>
	public CharacterInfoLanguageDatas FindByLanguage(SystemLanguage language)
	{
		var found = dataList.Find (x => x.language == language);

		if(found != null) 
			return found;

		return null;
	}

    public void AddEntry(CharacterInfoLanguageDatas datas)
    {
        if(dataList == null) {
            dataList    = new List<CharacterInfoLanguageDatas> ();
        }

        dataList.Add(datas);
    }

	/// <summary>
	/// Null is ignored and leaves the field as it was. A non-null object of another type still
	/// replaces the field, with null, through the as cast.
	/// </summary>
	public UnityEngine.Object GetDataObject 
	{
		get { return _object; }
		set { if (value != null) { Debug.Log("GetDataObject value = " + value); _object = value as CharacterInfoLanguageDataObject; } }
	}

    /// <summary>
    /// A null target leaves the field untouched; a target without the component sets it to null.
    /// </summary>
    public void SetDataObjectFrom(GameObject target)
    {
        if(target != null) {
            _object = target.GetComponent<CharacterInfoLanguageDataObject> ();
        }
    }

    /// <summary>
    /// Assigns the list reference, not a copy, so later AddEntry calls on this table also show up
    /// in the component's list.
    /// </summary>
    public void PushToDataObject()
    {
        if(_object != null) {
            _object.dataList = dataList;
        }
    }
}

public class LanguageRecord
{
	public int		Id;
	public string	Title;

	// 설명
	public string	Caption;

	public string	Body;
}

// 국가별 관린
[System.Serializable]
public class CharacterInfoLanguageDatas
{
	// 국가
	public SystemLanguage	language;

	// 글들
	public List<CharacterInfoLanguageData>	datas = new List<CharacterInfoLanguageData>();

	//--------------------------------------------
	public void AddData(CharacterInfoLanguageData data)
	{
		datas.Add (data);
	}

	// 텍스트
	public string[] GetCharacterTexts(int characterNumber)
	{
		// The array always has three slots: name, then the two sentences.
		var texts = new string[3];

		// The first entry with that character number wins if there are duplicates.
		CharacterInfoLanguageData data = datas.Find (x => x.characterNumber == characterNumber);

		if(data != null) {

			texts[0] = data.characterName;
			texts[1] = data.sentence_1;
			texts[2] = data.sentence_2;

		} else {
			// 글 데이터가 없다 - 기본글로 대응
			texts[0] = "null";
			// Placeholder strings keep callers that index all three slots from receiving nulls.
			texts[1] = "null";
			texts[2] = "null";
		}	

		return texts;
	}
}

// 캐릭터 설명 글(캐릭터별 배열)
[System.Serializable]
public class CharacterInfoLanguageData
{
	[SerializeField]
	public int		characterNumber;

	[SerializeField]
	public string	characterName;

	[SerializeField]
	public string	sentence_1;

	[SerializeField]
	public string	sentence_2;
}

public class GameLanguageDataObject : MonoBehaviour
{
	public SystemLanguageKind	_kind;

	public List<GameLanguageDatas> dataList = new List<GameLanguageDatas>();

	/// <summary>
	/// Same lookup order as the character table: the requested language by numeric value, then
	/// English, then the first entry, then null when the list is empty.
	/// </summary>
	public GameLanguageDatas FindByKind(SystemLanguageKind  kind)
	{
		GameLanguageDatas result = dataList.Find(x => (int)x.language == (int)kind);

        if(result == null)
            result = dataList.Find (x => x.language == SystemLanguage.English);

        if(result == null && dataList.Count >0)
            result = dataList[0];

		return result;
	}
}

[System.Serializable]
public class GameLanguageDataTable : GenericData <GameLanguageDataTable>
{
	public GameLanguageDataObject _object;

	public List<GameLanguageDatas>	dataList = new List<GameLanguageDatas>();

	protected override void OnCreate()
	{

	}

	public override void Init()
	{

	}

	/// <summary>
	/// Recreates a null list before counting, so Count is 0 rather than an exception.
	/// </summary>
	public override int Count 
	{
		get { 
			if(dataList == null) {
				dataList	= new List<GameLanguageDatas> ();
			}

			return dataList.Count;
		}
	}

	/// <summary>
	/// Returns null when no entry has exactly this language; there is no English fallback here.
	/// </summary>
	public GameLanguageDatas FindByLanguage(SystemLanguage language)
	{
		var found = dataList.Find (x => x.language == language);

		if(found != null) 
			return found;

		return null;
	}

    public void AddEntry(GameLanguageDatas datas)
    {
        if(dataList == null) {
            dataList    = new List<GameLanguageDatas> ();
        }

        dataList.Add(datas);
    }

	/// <summary>
	/// Null values are ignored; a non-null object that is not a GameLanguageDataObject sets the
	/// field to null through the as cast.
	/// </summary>
	public UnityEngine.Object GetDataObject 
	{
		get { return _object; }
		set { if (value != null) { Debug.Log("GetDataObject value = " + value); _object = value as GameLanguageDataObject; } }
	}

    public void SetDataObjectFrom(GameObject target)
    {
        if(target != null) {
            _object = target.GetComponent<GameLanguageDataObject> ();
        }
    }

    /// <summary>
    /// Shares the same list instance with the component instead of copying it.
    /// </summary>
    public void PushToDataObject()
    {
        if(_object != null) {
            _object.dataList = dataList;
        }
    }
}

public class LanguageNode
{
	public PlaceholderLanguage Next;
	public string				Text;
}

// 국가별 관린
[System.Serializable]
public class GameLanguageDatas
{
	// 국가
	public SystemLanguage	language;

	// 글들
	public List<GameLanguageData>	datas = new List<GameLanguageData>();

	// 캐릭터 설명 글
	public List<GameLanguageData_CharacterInfo> datas_CharacterInfo = new List<GameLanguageData_CharacterInfo>();
	//--------------------------------------------
	public void AddData(GameLanguageData data)
	{
		datas.Add (data);
	}

	// 텍스트
	public string GetSentence(LanguageKind languageKind)
	{
		// Takes the first entry of that kind; when none exists the fixed fallback string is
		// returned, never null.
		var data = datas.Find (x => x.kind == languageKind);

		if(data != null) {

			return data.sentence;

		} else {
			// 글 데이터가 없다 - 기본글로 대응
			return "BugsBox♡";
		}		
	}
}

// 게임 대사
[System.Serializable]
public class GameLanguageData
{
	// 종류
	[SerializeField]
	public LanguageKind kind;
	// 글
	[SerializeField]
	public string sentence;
}

// 캐릭터 설명 글(캐릭터별 배열)
[System.Serializable]
public class GameLanguageData_CharacterInfo
{
	[SerializeField]
	public int		characterNumber;

	[SerializeField]
	public string	sentence_1;

	[SerializeField]
	public string	sentence_2;
}

/// <summary>
/// GameLanguage, CharacterLanguage and TextureLanguage start out null, and GetSentence,
/// GetCharacterTexts and GetSprite dereference them directly. LoadResources must run first for the
/// first two, and SetTextureLanguage for sprites, or those calls throw.
/// </summary>
public static class LanguageManager {

	//Font
	public static GameLanguageDatas				GameLanguage;
	public static CharacterInfoLanguageDatas	CharacterLanguage;

	public static LanguageTextures		TextureLanguage;

	public static Font DefaultFont;
	public static Font AltFont;

	/// <summary>
	/// Japanese and Chinese get AltFont and every other language gets DefaultFont; both are null
	/// until LoadResources has run.
	/// </summary>
	public static Font GetFont()
	{

		if(CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese 
			|| CharacterUnlockRules.defaultLanguage == SystemLanguage.Chinese) {

			return AltFont;

		} else {

			return DefaultFont;
		}
	}


	public static void LoadResources ()
	{
		// Resources.Load returns null when a path is missing, so a bad path leaves the font field
		// null without an error here.
		DefaultFont	= Resources.Load <Font> ("_Resources/Fonts/BMJUA_ttf");
		AltFont		= Resources.Load <Font> ("_Resources/Fonts/NANUMGOTHICBOLD");

		var gameDataObject = Resources.Load <GameLanguageDataObject> ("DataTable/GameLanguageDataObject");

		if(gameDataObject != null) {
			// Casting to SystemLanguageKind and back to int in FindByKind keeps the SystemLanguage
			// number, so the match is on the same language. If the asset is missing, GameLanguage
			// keeps its previous value.
			GameLanguage	= gameDataObject.FindByKind ((SystemLanguageKind)CharacterUnlockRules.defaultLanguage);
		}

		var	characterDataObject	= Resources.Load <CharacterInfoLanguageDataObject> ("DataTable/CharacterInfoLanguageDataObject");

		if(characterDataObject != null) {
		
			// Same lookup for character texts; a missing asset leaves CharacterLanguage unchanged.
			CharacterLanguage	= characterDataObject.FindByKind ((SystemLanguageKind)CharacterUnlockRules.defaultLanguage);

		}
	}

	//Texture
	public static void SetTextureLanguage (LanguageTextures textures)
	{
		TextureLanguage = textures;
	}

	public static string GetSentence(LanguageKind kind)
	{
        return GameLanguage.GetSentence (kind);
	}

	public static Sprite GetSprite (LanguageTextureKind kind)
	{
		return TextureLanguage.GetSprite (kind);
	}

	public static string[] GetCharacterTexts(int characterNumber)
	{
		return CharacterLanguage.GetCharacterTexts(characterNumber);
	}
}

public class LanguageTextures
{
	public SystemLanguage Language;

	public List<GameLanguageTextureData> Textures = new List<GameLanguageTextureData> ();
	public void AddTexture(GameLanguageTextureData texture)
	{
		Textures.Add (texture);
	}

	/// <summary>
	/// Returns the first sprite of that kind, or null when the kind is absent.
	/// </summary>
	public Sprite GetSprite(LanguageTextureKind textureKind)
	{
		var data = Textures.Find (x => x.kind == textureKind);

		if(data != null) {

			return data.sprite;

		} 

		return null;		
	}
}

// 게임 텍스처
public class GameLanguageTextureData
{
	// 종류
	[SerializeField]
	public LanguageTextureKind kind;
	// 스프라이트
	[SerializeField]
	public Sprite sprite;
}

public class PlaceholderLanguage
{
}

 [System.Serializable]
public class MapSaveUnit{
	public Vector3 position = Vector3.zero;

	public int ground;
	public int mapBox;
	public int mobSpawn;
	public int mobSpawnTime;
	public int mobOn;
	public int userSpawn;
	public int userOn;
	public int bulletOn;
	public int bulletUserOn;
	public int stagbeetleAttackOn;
	public int bombing;
	public int itemOn;
	public int extraOn;
	public int obstacle;

	/// <summary>
	/// Copies only the layout values (position, ground, box, spawn points and spawn time) and sets
	/// every occupancy and effect field to 0. The bullet and stag beetle fields are not assigned,
	/// so they keep the new instance's default of 0. Position is a Vector3 struct and is copied by
	/// value.
	/// </summary>
	public MapSaveUnit CloneStatic(){
		MapSaveUnit clone = new MapSaveUnit ();

		clone.position = position;
		clone.ground = ground;
		clone.mapBox = mapBox;
		clone.mobSpawn = mobSpawn;
		clone.mobSpawnTime = mobSpawnTime;
		clone.mobOn = 0;
		clone.userSpawn = userSpawn;
		clone.userOn = 0;

		clone.bombing = 0;
		clone.itemOn = 0;
		clone.extraOn = 0;
		clone.obstacle = 0;

		return clone;
	}
}

 [System.Serializable]
public class MapSaveUnitColumn{
	public MapSaveUnit[] mapSaveUnits;

	public MapSaveUnitColumn(){
		// Every slot gets its own new unit, so callers can index any of the MapWidth cells (18)
		// without a null check.
		mapSaveUnits = new MapSaveUnit[GameConfig.MapWidth];

		for (int i = 0; i < mapSaveUnits.Length; i++) {
			mapSaveUnits [i] = new MapSaveUnit ();
		}
	}
}
