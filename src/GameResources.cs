/*
 * Central static store for a Unity game. Initialize creates two persistent root objects, loads
 * textures, sprites, map prefabs and four map colors from Resources, and instantiates the live and
 * dead character prefabs under the hidden root. Pooling keys every queue and ResourceInfo by
 * resource name: RegisterResource fills a queue with copies under HiddenRoot, SpawnFromPool and
 * SpawnMob move one copy under VisibleRoot, and ReturnToPool or RecycleVisibleChildren move copies
 * back. Both roots hold named child groups made by GetOrCreateGroup, which uses the StringBuilder
 * that Initialize creates, so Initialize must run before any other member here.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;

public static class GameResources
{
	/// <summary>
	/// Inactive root, so every pooled or preloaded object parented under it is inactive in the
	/// hierarchy regardless of its own active flag.
	/// </summary>
	public static GameObject HiddenRoot;
	/// <summary>
	/// Active root; moving a pooled object under one of its groups is what makes that object show,
	/// since nothing here calls SetActive on pooled objects.
	/// </summary>
	public static GameObject VisibleRoot;
	/// <summary>
	/// Kept sorted by _characterNumber in ascending order by LoadCharacters, which replaces this
	/// list on each call.
	/// </summary>
	public static List<Character_Controller> Characters = new List<Character_Controller>();
	public static List<CharacterDead_Controller> DeadCharacters = new List<CharacterDead_Controller>();

	/**
	Resource관련 정보
	*/
	// Map prefab
	public static GameObject[] MapPrefabs;
	public static Sprite[] NumberSprites;
	public static Sprite[] GameSceneTextSprites;

	// Colors
	public static List<Color> MapColors;

	// Textures
	public static Texture[] BoxTextures;		// 상자 이미지
	public static Texture[] GroundInsideTextures; 		// 땅 안쪽 이미지
	public static Texture[] GroundSkillTextures;	// 보호막 이미지
	public static Texture[] LadyBugTextures;	// 무당벌레 이미지
	public static Texture[] FireFlyTextures;	// 반딧불이 이미지
	public static Texture[] StagbeetleTextures;	// 사슴벌레 이미지
	public static Texture[] FireAntTextures;		// 불개미 이미지

	// 캐릭터 아이콘
	public static Dictionary<int, Sprite> CharacterIconSprites;

	// 맵 배경 이미지 경로
	private static readonly string ForestBackgroundPath = "_Resources/Textures/MapBackgrounds/Background_01_Forest";
	private static readonly string DesertBackgroundPath = "_Resources/Textures/MapBackgrounds/Background_02_Desert";
	private static readonly string SnowBackgroundPath = "_Resources/Textures/MapBackgrounds/Background_03_Snow";
	private static readonly string MagmaBackgroundPath = "_Resources/Textures/MapBackgrounds/Background_04_Magma";

	// 몬스터 재활용 리스트 인덱스
	private static readonly string NormalMobKey = "Mob_01";
	private static readonly string ShootMobKey = "Mob_02";
	private static readonly string PushBoxMobKey = "Mob_03";
	private static readonly string OtherMobKey = "Mob_04";
	/// <summary>
	/// Scratch value that SpawnMob sets to one of the four mob keys before looking up the pool.
	/// </summary>
	private static string mobPoolKey;

	// 그룹 이름을 만들기 위한 문자열
	private static StringBuilder groupNameBuilder;

	// 재활용 리스트
	public static Dictionary<string, Queue<GameObject>> PooledObjects
		= new Dictionary<string, Queue<GameObject>>();
	// GameObject 복사본을 만들어내기 위한 기본 데이터. 이 원본을 복사해서 Dynamic 배열 캐쉬에 넣는다.
	public static Dictionary<string, ResourceInfo> ResourceInfos
		= new Dictionary<string, ResourceInfo>();

	// GameObject들이 저장되는 장소에 해당하는 Transform변수.
	private static Transform groupParent = null;

	// Dynamic 배열 캐쉬를 위한 객체
	private static Queue<GameObject> newQueue = new Queue<GameObject>();
	// 범용으로 쓸 Temporary_GameObject Link 변수
	private static GameObject tempObject = null;
	/// <summary>
	/// Shared scratch reference reused by the loading, spawning and pooling methods; it holds no
	/// state between calls that callers can rely on.
	/// </summary>
	private static GameObject workObject;

	/* IO function Start */
	// 메모리에 유닛을 적재한다.
	public static void Initialize()
	{
		// Created first because GetOrCreateGroup, which LoadCharacters and LoadDeadCharacters call
		// below, writes into this builder.
		groupNameBuilder = new StringBuilder();
		HiddenRoot = new GameObject();
		HiddenRoot.transform.position = new Vector3(10.0f, 10.0f, 0.0f);
		HiddenRoot.name = "UnVisibleObj";
		HiddenRoot.SetActive(false);
		// Both roots survive scene loads, so the pools and preloaded characters parented under
		// them persist across scenes.
		GameObject.DontDestroyOnLoad(HiddenRoot);
		VisibleRoot = new GameObject();
		VisibleRoot.transform.position = new Vector3(10.0f, 10.0f, 0.0f);
		VisibleRoot.name = "VisibleObj";
		VisibleRoot.SetActive(true);
		GameObject.DontDestroyOnLoad(VisibleRoot);

		// Arrays come back in LoadAll order; the MapKind and level getters below index them
		// directly, so asset order in these folders decides which texture each index returns.
		BoxTextures = Resources.LoadAll<Texture>("_Resources/Textures/GameScene/Box_Boxs");
		GroundInsideTextures = Resources.LoadAll<Texture>("_Resources/Textures/GameScene/Box_Grounds/GroundInside");
		GroundSkillTextures = Resources.LoadAll<Texture>("_Resources/Textures/GameScene/Box_Grounds/GroundSkill");
		LadyBugTextures = Resources.LoadAll<Texture>("_Resources/Textures/GameScene/Characters/LadyBug");
		FireFlyTextures = Resources.LoadAll<Texture>("_Resources/Textures/GameScene/Characters/FireFly");
		StagbeetleTextures = Resources.LoadAll<Texture>("_Resources/Textures/GameScene/Characters/Stagbeetle");
		FireAntTextures = Resources.LoadAll<Texture>("_Resources/Textures/GameScene/Characters/FireAnt");
		GameSceneTextSprites = Resources.LoadAll<Sprite>("_Resources/Textures/UI/Numbers/GameSceneTexts");
		NumberSprites = Resources.LoadAll<Sprite>("_Resources/Textures/UI/Numbers/number_white_120px_group");

		MapPrefabs = Resources.LoadAll<GameObject>("Prefabs/MapDatas");

		// 색상 설정
		MapColors = new List<Color>();
		// Components are written as 0–255 and divided by 255 into Unity's 0–1 range, e.g. 77/255 ≈
		// 0.302; list position must match the integer value of the MapKind that GetMapColor
		// receives.
		MapColors.Add(new Color(77, 195, 180, 255) / 255.0f);
		MapColors.Add(new Color(210, 186, 108, 255) / 255.0f);
		MapColors.Add(new Color(81, 143, 216, 255) / 255.0f);
		MapColors.Add(new Color(253, 158, 123, 255) / 255.0f);

		// Character loading runs after the roots and builder exist because both loaders parent
		// instances under HiddenRoot groups.
		LoadCharacters();
		LoadDeadCharacters();
		LoadCharacterIcons();
	}

	/* IO function End */

	private static void LoadCharacterIcons()
	{
		int index = 0;
		// Icons are keyed by their sprite name parsed as an integer; a sprite named "12" becomes
		// key 12.
		Sprite[] icons = Resources.LoadAll<Sprite>("_Resources/Textures/GameScene/CharacterIcons/CharacterIcons");

		CharacterIconSprites = new Dictionary<int, Sprite>();
		for (int i = 0; i < icons.Length; ++i)
		{
			// Non-numeric names are skipped; two sprites parsing to the same number make
			// Dictionary.Add throw.
			if (int.TryParse(icons[i].name, out index))
				CharacterIconSprites.Add(index, icons[i]);
		}
	}

	public static Sprite GetCharacterIcon(int characterNumber)
	{
		// Returns the matching icon; otherwise, when any icon is loaded, it looks up the entry
		// keyed 0; with no icons it returns null.
		if (CharacterIconSprites.ContainsKey(characterNumber))
			return CharacterIconSprites[characterNumber];
		else if (CharacterIconSprites.Count > 0)
			return CharacterIconSprites[0];

		return null;
	}

	// 캐릭터를 생성하자.
	// 캐릭터 리스트는 번호 순으로 정렬해 줘야 한다.
	private static void LoadCharacters()
	{
		int index = 0;
		int number = 0;
		// Every prefab in Prefabs/Users is instantiated once under HiddenRoot's
		// "UserCharacters_Group".
		Characters = new List<Character_Controller>();
		Character_Controller temp;
		GameObject[] items = Resources.LoadAll<GameObject>("Prefabs/Users");

		groupParent = GetOrCreateGroup(HiddenRoot, "UserCharacters");
		for (int i = 0; i < items.Length; ++i)
		{
			workObject = UnityEngine.Object.Instantiate(items[i], groupParent);
			temp = workObject.GetComponent<Character_Controller>();
			// Event characters are skipped while the event unlock is off; the instance already
			// created on the line above is destroyed.
			if (!CharacterUnlockRules.eventUnlockActive && CharacterUnlockRules.IsEventCharacter(temp._characterNumber))
			{
				UnityEngine.Object.Destroy(workObject);
				continue;
			}

			workObject.name = items[i].name;
			workObject.transform.localPosition = Vector3.zero;

			// Finds the smallest number already in the list that is greater than the new one and
			// inserts before it; number 0 means no greater entry was found, so the new one is
			// appended. Example: list [2, 5], new 3: only 5 is greater, so index 1, giving [2, 3,
			// 5].
			index = 0;
			number = 0;
			for (int j = 0; j < Characters.Count; ++j)
			{
				if (Characters[j]._characterNumber > temp._characterNumber)
				{
					if (number == 0 || Characters[j]._characterNumber < number)
					{
						index = j;
						number = Characters[j]._characterNumber;
					}
				}
			}
			if (number == 0)
				Characters.Add(temp);
			else
				Characters.Insert (index, temp);
		}
	}

	public static Character_Controller FindCharacter(int characterNumber)
	{
		// List.Find returns null when no character has that number.
		return Characters.Find(delegate(Character_Controller x) {
			return x._characterNumber == characterNumber;
		});
	}

	// 죽은 캐릭터를 생성하자.
	private static void LoadDeadCharacters()
	{
		// Unlike Characters, this list keeps LoadAll order and is not sorted.
		DeadCharacters = new List<CharacterDead_Controller>();
		CharacterDead_Controller temp;
		GameObject[] items = Resources.LoadAll<GameObject>("Prefabs/UsersDead");

		groupParent = GetOrCreateGroup(HiddenRoot, "UserDeadCharacters");
		for (int i = 0; i < items.Length; ++i)
		{
			workObject = UnityEngine.Object.Instantiate(items[i], groupParent);
			temp = workObject.GetComponent<CharacterDead_Controller>();
			// Same filter as for live characters; the skipped instance is also destroyed.
			if (!CharacterUnlockRules.eventUnlockActive && CharacterUnlockRules.IsEventCharacter((int)temp._characterNumber))
			{
				UnityEngine.Object.Destroy(workObject);
				continue;
			}

			workObject.name = items[i].name;
			workObject.transform.localPosition = Vector3.zero;
			DeadCharacters.Add(temp);
		}
	}

	public static CharacterDead_Controller FindDeadCharacter(int characterNumber)
	{
		return DeadCharacters.Find(delegate(CharacterDead_Controller x) {
			return x._characterNumber == characterNumber;
		});
	}
	//***************************************************
	/*
	** Character move function Start
	*/

	public static void AttachUserCharacter (GameObject character)
	{
		// Puts a character back under the same hidden group that LoadCharacters used and resets
		// its local position.
		groupParent = GetOrCreateGroup(HiddenRoot, "UserCharacters");
		character.transform.parent = groupParent;
		character.transform.localPosition = Vector3.zero;
	}

	public static void AttachDeadCharacter(GameObject deadCharacter)
	{
		// Counterpart for dead characters, using the "UserDeadCharacters_Group" group made by
		// LoadDeadCharacters.
		groupParent = GetOrCreateGroup(HiddenRoot, "UserDeadCharacters");
		deadCharacter.transform.parent = groupParent;
		deadCharacter.transform.localPosition = Vector3.zero;
	}

	/*
	** Character move function End
	***************************************************
	*/

	public static Sprite GetNumberSprite(int index)
	{
		// Indexes GameSceneTextSprites in LoadAll order; an index outside the array throws.
		return GameSceneTextSprites[index];
	}

	//***************************************************
	public static Color GetMapColor(MapKind mapKind)
	{
		// Requires the enum's integer value to be 0–3, the four colors added in Initialize.
		return MapColors[(int)mapKind];
	}

	public static Texture GetMobTexture(MobAttackType attackType, int level)
	{
		// Level is clamped to 0–4, e.g. 7 becomes 4 and -2 becomes 0, so each mob texture array
		// needs at least five entries.
		if(level < 0) { level = 0; }
		else if(level > 4) { level = 4; }

		if (attackType == MobAttackType.Normal)
		{
			return LadyBugTextures[level];
		}
		else if (attackType == MobAttackType.PushBox)
		{
			return StagbeetleTextures[level];
		}
		else if (attackType == MobAttackType.Shoot)
		{
			return FireFlyTextures[level];
		}
		else
		{
			// Any attack type other than Normal, PushBox and Shoot gets the FireAnt textures.
			return FireAntTextures[level];
		}
	}
	//***************************************************

	/* Resource 기초 연산 Function Start */
	// 리소스 가져오기

	public static GameObject GetMapPrefab(string mapName)
	{
		// Matches by substring in LoadAll order, so the first prefab whose name contains mapName
		// wins, not necessarily an exact name.
		for(int i = 0; i < MapPrefabs.Length; ++i)
		{
			if(MapPrefabs[i].name.Contains(mapName))
			{
				return MapPrefabs[i];
			}
		}

		// With no match this returns the first prefab instead of null; an empty MapPrefabs array
		// makes it throw.
		return MapPrefabs[0];
	}

	public static GameObject GetMapPrefab(int stage)
	{
		// Stage -1 is the tutorial and 1–100 each map to one prefab name; 0, other negatives and
		// anything above 100 return null, unlike the string overload's fallback.
		if (stage == -1)
		{
			return GetMapPrefab("Tutorial_0");
		}
		else if (stage == 1)
		{
			return GetMapPrefab("a_001_14");
		}
		else if (stage == 2)
		{
			return GetMapPrefab("a_002_14");
		}
		else if (stage == 3)
		{
			return GetMapPrefab("a_003_14");
		}
		else if (stage == 4)
		{
			return GetMapPrefab("a_004_14");
		}
		else if (stage == 5)
		{
			return GetMapPrefab("bb_034_12");
		}
		else if (stage == 6)
		{
			return GetMapPrefab("bb_039_12");
		}
		else if (stage == 7)
		{
			return GetMapPrefab("bb_045_12");
		}
		else if (stage == 8)
		{
			return GetMapPrefab("bb_049_(a)14");
		}
		else if (stage == 9)
		{
			return GetMapPrefab("bb_048_(a)14");
		}
		else if (stage == 10)
		{
			return GetMapPrefab("bb_047_(a)14_i");
		}
		else if (stage == 11)
		{
			return GetMapPrefab("bb_051_16");
		}
		else if (stage == 12)
		{
			return GetMapPrefab("bb_055-16");
		}
		else if (stage == 13)
		{
			return GetMapPrefab("bb_056-16");
		}
		else if (stage == 14)
		{
			return GetMapPrefab("bb_058-16");
		}
		else if (stage == 15)
		{
			return GetMapPrefab("bb_060-16");
		}
		else if (stage == 16)
		{
			return GetMapPrefab("bb_063-16");
		}
		else if (stage == 17)
		{
			return GetMapPrefab("bb_064-16");
		}
		else if (stage == 18)
		{
			return GetMapPrefab("bb_065-16_i");
		}
		else if (stage == 19)
		{
			return GetMapPrefab("bb_067-16");
		}
		else if (stage == 20)
		{
			return GetMapPrefab("bb_069-16_reset");
		}
		else if (stage == 21)
		{
			return GetMapPrefab("bb_074-16");
		}
		else if (stage == 22)
		{
			return GetMapPrefab("bb_075_1810");
		}
		else if (stage == 23)
		{
			return GetMapPrefab("bb_076_1810");
		}
		else if (stage == 24)
		{
			return GetMapPrefab("bb_077_1810");
		}
		else if (stage == 25)
		{
			return GetMapPrefab("bb_078_1810");
		}
		else if (stage == 26)
		{
			return GetMapPrefab("bb_079_1810");
		}
		else if (stage == 27)
		{
			return GetMapPrefab("bb_080_1810");
		}
		else if (stage == 28)
		{
			return GetMapPrefab("bb_081_1810");
		}
		else if (stage == 29)
		{
			return GetMapPrefab("bb_082_1810");
		}
		else if (stage == 30)
		{
			return GetMapPrefab("bb_083_1810");
		}
		else if (stage == 31)
		{
			return GetMapPrefab("bb_084");
		}
		else if (stage == 32)
		{
			return GetMapPrefab("bb_085_i");
		}
		else if (stage == 33)
		{
			return GetMapPrefab("bb_086");
		}
		else if (stage == 34)
		{
			return GetMapPrefab("bb_087");
		}
		else if (stage == 35)
		{
			return GetMapPrefab("bb_088");
		}
		else if (stage == 36)
		{
			return GetMapPrefab("bb_089_i");
		}
		else if (stage == 37)
		{
			return GetMapPrefab("bb_090");
		}
		else if (stage == 38)
		{
			return GetMapPrefab("bb_091");
		}
		else if (stage == 39)
		{
			return GetMapPrefab("bb_092");
		}
		else if (stage == 40)
		{
			return GetMapPrefab("bb_093");
		}
		else if (stage == 41)
		{
			return GetMapPrefab("bb_094");
		}
		else if (stage == 42)
		{
			return GetMapPrefab("bb_095");
		}
		else if (stage == 43)
		{
			return GetMapPrefab("bb_096");
		}
		else if (stage == 44)
		{
			return GetMapPrefab("bb_097");
		}
		else if (stage == 45)
		{
			return GetMapPrefab("bb_098");
		}
		else if (stage == 46)
		{
			return GetMapPrefab("bb_099");
		}
		else if (stage == 47)
		{
			return GetMapPrefab("bb_100");
		}
		else if (stage == 48)
		{
			return GetMapPrefab("bb_101");
		}
		else if (stage == 49)
		{
			return GetMapPrefab("bb_102");
		}
		else if (stage == 50)
		{
			return GetMapPrefab("bb_103");
		}
		else if (stage == 51)
		{
			return GetMapPrefab("bb_104");
		}
		else if (stage == 52)
		{
			return GetMapPrefab("bb_105");
		}
		else if (stage == 53)
		{
			return GetMapPrefab("bb_106");
		}
		else if (stage == 54)
		{
			return GetMapPrefab("bb_107");
		}
		else if (stage == 55)
		{
			return GetMapPrefab("bb_108");
		}
		else if (stage == 56)
		{
			return GetMapPrefab("bb_109");
		}
		else if (stage == 57)
		{
			return GetMapPrefab("bb_110");
		}
		else if (stage == 58)
		{
			return GetMapPrefab("bb_111");
		}
		else if (stage == 59)
		{
			return GetMapPrefab("bb_112");
		}
		else if (stage == 60)
		{
			return GetMapPrefab("bb_113");
		}
		else if (stage == 61)
		{
			return GetMapPrefab("bb_114");
		}
		else if (stage == 62)
		{
			return GetMapPrefab("bb_115");
		}
		else if (stage == 63)
		{
			return GetMapPrefab("bb_116_i");
		}
		else if (stage == 64)
		{
			return GetMapPrefab("bb_117");
		}
		else if (stage == 65)
		{
			return GetMapPrefab("bb_118");
		}
		else if (stage == 66)
		{
			return GetMapPrefab("bb_119");
		}
		else if (stage == 67)
		{
			return GetMapPrefab("bb_120");
		}
		else if (stage == 68)
		{
			return GetMapPrefab("bb_121");
		}
		else if (stage == 69)
		{
			return GetMapPrefab("bb_122");
		}
		else if (stage == 70)
		{
			return GetMapPrefab("bb_123");
		}
		else if (stage == 71)
		{
			return GetMapPrefab("bb_124");
		}
		else if (stage == 72)
		{
			return GetMapPrefab("bb_125");
		}
		else if (stage == 73)
		{
			return GetMapPrefab("bb_126");
		}
		else if (stage == 74)
		{
			return GetMapPrefab("bb_127");
		}
		else if (stage == 75)
		{
			return GetMapPrefab("bb_128");
		}
		else if (stage == 76)
		{
			return GetMapPrefab("bb_129");
		}
		else if (stage == 77)
		{
			return GetMapPrefab("bb_130");
		}
		else if (stage == 78)
		{
			return GetMapPrefab("bb_131");
		}
		else if (stage == 79)
		{
			return GetMapPrefab("bb_132");
		}
		else if (stage == 80)
		{
			return GetMapPrefab("bb_133");
		}
		else if (stage == 81)
		{
			return GetMapPrefab("bb_134");
		}
		else if (stage == 82)
		{
			return GetMapPrefab("bb_135");
		}
		else if (stage == 83)
		{
			return GetMapPrefab("bb_136");
		}
		else if (stage == 84)
		{
			return GetMapPrefab("bb_137");
		}
		else if (stage == 85)
		{
			return GetMapPrefab("bb_138");
		}
		else if (stage == 86)
		{
			return GetMapPrefab("bb_139");
		}
		else if (stage == 87)
		{
			return GetMapPrefab("bb_140");
		}
		else if (stage == 88)
		{
			return GetMapPrefab("bb_141");
		}
		else if (stage == 89)
		{
			return GetMapPrefab("bb_143");
		}
		else if (stage == 90)
		{
			return GetMapPrefab("bb_142");
		}
		else if (stage == 91)
		{
			return GetMapPrefab("bb_144");
		}
		else if (stage == 92)
		{
			return GetMapPrefab("bb_145");
		}
		else if (stage == 93)
		{
			return GetMapPrefab("bb_146");
		}
		else if (stage == 94)
		{
			return GetMapPrefab("bb_147");
		}
		else if (stage == 95)
		{
			return GetMapPrefab("bb_148");
		}
		else if (stage == 96)
		{
			return GetMapPrefab("bb_149");
		}
		else if (stage == 97)
		{
			return GetMapPrefab("bb_150");
		}
		else if (stage == 98)
		{
			return GetMapPrefab("bb_151");
		}
		else if (stage == 99)
		{
			return GetMapPrefab("bb_152");
		}
		else if (stage == 100)
		{
			return GetMapPrefab("bb_153");
		}
		else
			return null;
	}

	/* Resource 기초 연산 Function End */

	public static GameObject SpawnFromPool(string key)
	{
		// Returns null when no pool was ever registered under key.
		workObject = null;

		if(PooledObjects.ContainsKey(key))
		{
			// An empty pool is refilled from the stored ResourceInfo before dequeuing, so a
			// registered pool does not run dry.
			if (PooledObjects[key].Count == 0)
				RegisterResource(ResourceInfos[key]);

			if(PooledObjects[key].Count > 0)
			{
				workObject = PooledObjects[key].Dequeue();
				// Moving the object under VisibleRoot's "key_Group" takes it out from under the
				// inactive root, which is what activates it in the hierarchy.
				workObject.transform.SetParent(
						GetOrCreateGroup(VisibleRoot, key)
					);
			}
		}

		return workObject;
	}

	public static GameObject SpawnMob(MobAttackType attackType)
	{
		workObject = null;

		// Normal uses Mob_01, PushBox uses Mob_03, Shoot uses Mob_02, and every other type uses
		// Mob_04; the pool for that key must already be registered or this returns null.
		if (attackType == MobAttackType.Normal)
		{
			mobPoolKey = NormalMobKey;
		}
		else if (attackType == MobAttackType.PushBox)
		{
			mobPoolKey = PushBoxMobKey;
		}
		else if (attackType == MobAttackType.Shoot)
		{
			mobPoolKey = ShootMobKey;
		}
		else
		{
			mobPoolKey = OtherMobKey;
		}

		if (PooledObjects.ContainsKey(mobPoolKey))
		{
			// Same refill-then-dequeue steps as SpawnFromPool, using the key chosen above.
			if (PooledObjects[mobPoolKey].Count == 0)
				RegisterResource(ResourceInfos[mobPoolKey]);

			if (PooledObjects[mobPoolKey].Count > 0)
			{
				workObject = PooledObjects[mobPoolKey].Dequeue();
				workObject.transform.parent =
						GetOrCreateGroup(VisibleRoot, mobPoolKey);
			}
		}

		return workObject;
	}

	public static void ReturnToPool(string key, GameObject target)
	{
		// Reparenting happens even for an unknown key, so the object is hidden either way but only
		// queued when its pool exists.
		target.transform.SetParent(
			GetOrCreateGroup(HiddenRoot, key));

		// The Contains check stops an object returned twice from appearing twice in the queue and
		// being handed out to two callers.
		if (PooledObjects.ContainsKey(key)
			&& !PooledObjects[key].Contains(target))
		{
			PooledObjects[key].Enqueue(target);
		}
	}

	public static void RecycleVisibleChildren()
	{
		// Walks each group under VisibleRoot and returns its children to the pool named after each
		// child; this works because RegisterResource names every instance after its resource.
		int count = VisibleRoot.transform.childCount;
		if (count > 0)
		{
			int childCount = 0;
			// Iterating backwards keeps the remaining indices valid while ReturnToPool removes
			// each child from its current parent; the emptied groups stay under VisibleRoot for
			// reuse.
			for (int i = count - 1; i >= 0; --i)
			{
				workObject = VisibleRoot.transform.GetChild(i).gameObject;
				childCount = workObject.transform.childCount;

				for (int j = childCount - 1; j >= 0; --j)
				{
					tempObject = workObject.transform.GetChild(j).gameObject;
					ReturnToPool(tempObject.name, tempObject);
				}

				childCount = 0;
			}

			workObject = null;
			tempObject = null;
		}
	}

	public static void RegisterResource(ResourceInfo info)
	{
		// A size of 0 returns before the info is stored, so such a resource never gets a pool or a
		// ResourceInfos entry.
		if(info.size == 0)
		{
			return;
		}

		// The first ResourceInfo stored under a name is kept; later calls with other data for the
		// same name still use the new info for this call only.
		if(!ResourceInfos.ContainsKey(info.name))
		{
			ResourceInfos.Add(info.name, info);
		}
		groupParent = GetOrCreateGroup(HiddenRoot, info.name);

		if (PooledObjects.ContainsKey(info.name))
		{
			// When a pool holds fewer than info.size objects, a full info.size more are added, not
			// the difference: 3 queued with size 5 gives 8.
			if(PooledObjects[info.name].Count < info.size)
			{
				for (int i = 0; i < info.size; ++i)
				{
					workObject = UnityEngine.Object.Instantiate(info.obj);
					workObject.name = info.name;
					workObject.transform.parent = groupParent;

					PooledObjects[info.name].Enqueue(workObject);
					workObject = null;
				}
			}
		}
		else
		{
			// A new queue is filled first and only then added, so PooledObjects never holds a
			// partly built entry for this name.
			newQueue = new Queue<GameObject>();
			for (int i = 0; i < info.size; ++i)
			{
				workObject = UnityEngine.Object.Instantiate(info.obj);
				workObject.name = info.name;
				workObject.transform.SetParent(groupParent);

				newQueue.Enqueue(workObject);
				workObject = null;
			}
			PooledObjects.Add(info.name, newQueue);
			newQueue = null;
		}
	}

	public static Transform GetOrCreateGroup(GameObject parent, string groupName)
	{
		// The builder is cleared and refilled on each call, so the name is groupName plus
		// "_Group", e.g. "Mob_01" becomes "Mob_01_Group".
		groupNameBuilder.Remove(0, groupNameBuilder.Length);
		groupNameBuilder.Append(groupName);
		groupNameBuilder.Append("_Group");

		Transform group = null;
		try
		{
			// Any exception during the search is logged and treated as not found, so a new group
			// is created instead of the error propagating.
			group = parent.transform.FindChild(groupNameBuilder.ToString());
		}
		catch(Exception ex)
		{
			Debug.Log("GetParent Try Failed.");
			group = null;
		}

		if(group == null)
		{
			// A missing group is created under parent at local zero, so later calls with the same
			// name find and reuse it.
			tempObject = new GameObject();
			tempObject.name = groupNameBuilder.ToString();
			tempObject.transform.parent = parent.transform;
			tempObject.transform.localPosition = Vector2.zero;

			return tempObject.transform;
		}
		else
		{
			return group.transform;
		}
	}

	//***************************************************
	public static Texture GetBoxTexture(MapKind mapKind)
	{
		return BoxTextures[(int)mapKind];
	}

	public static Texture GetGroundInsideTexture(MapKind mapKind)
	{
		return GroundInsideTextures[(int)mapKind];
	}

	// 현재 맵의 색상에 알맞는 보호막을 가져온다.
	public static Texture GetGroundSkillTexture(MapKind mapKind)
	{
		return GroundSkillTextures[(int)mapKind];
	}

	// 블럭에 들어가는 채우기 색상을 반환함.
	public static Texture GetDefaultGroundInsideTexture()
	{
		// Reads the slot at the integer value of MapKind.Lengh, so GroundInsideTextures must hold
		// at least that many plus one textures.
		return GroundInsideTextures[(int)MapKind.Lengh];
	}
	//***************************************************

	public static Texture GetMapBackgroundTexture(MapKind mapKind)
	{
		// Loads on every call rather than caching; Forest, Desert and Snow have their own paths,
		// and every other MapKind gets the Magma background.
		if(mapKind == MapKind.Forest_001)
		{
			return Resources.Load<Texture>(ForestBackgroundPath);
		}
		else if(mapKind == MapKind.Desert_001)
		{
			return Resources.Load<Texture>(DesertBackgroundPath);
		}
		else if(mapKind == MapKind.Snow_001)
		{
			return Resources.Load<Texture>(SnowBackgroundPath);
		}

		return Resources.Load<Texture>(MagmaBackgroundPath);
	}
}
