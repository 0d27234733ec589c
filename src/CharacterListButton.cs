/*
 * Drives one entry in a horizontal character-selection list. Configure borrows a character model
 * from GameResources by index, parents it under this button and styles it by unlock state: normal
 * or ghost texture, skill icon, and the select, special and new markers. An index past the end of
 * the character list shows a continued panel instead of a model. LateUpdate watches the button's
 * local x, and when the button enters or leaves the central band it switches the shadow mode and
 * tells CharacterSelectSceneManager to show either the select button or the price. StartScroll
 * only records the scroll flag, the timer and the two end positions.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterListButton : MonoBehaviour
{
    /// <summary>
    /// Written only by initMesh and TryUnlock, both from SaveData.HasClearedStage for the attached
    /// character's number.
    /// </summary>
    private bool _isUnlock;
    public bool IsUnlock {
        get{ return _isUnlock; }
    }
    /// <summary>
    /// Index into GameResources.Characters; a negative or past-end value leaves no model attached.
    /// </summary>
    public int _characterIndex;
    /// <summary>
    /// Number of the attached character, used for save data and price lookups; -1 when no model is
    /// attached.
    /// </summary>
    public int _characterNumber;
    public Text text_characterName;
    public string _priceString;

    public RectTransform ownRectTransform;
    public Transform transform_ParentCharacter;
    public Transform transform_Character;
    public GameObject tempObj;

    private int intPosition;

    private bool doScroll;
    public bool Scrolling {
        get{ return doScroll; }
    }

    /// <summary>
    /// Length of one scroll step in local units; BeginScroll offsets finishPos by exactly this
    /// much.
    /// </summary>
    private readonly float _distance = 400;
    private readonly float SpeedScroll = 5;
    private Direction dirScroll;
    private float _time;

    private Vector2 startPos;
    private Vector2 finishPos;
    /// <summary>
    /// Tint for the flower image while this entry is off center.
    /// </summary>
    private readonly Color color_UnSelect = new Color(0.7f, 0.7f, 0.7f, 1);
    public Vector3 currentRealPos;
    public float delta;

    public GameObject object_Select;
    public RectTransform _transformImages;
    public Image _imageFlower;
    public Image _image_New;
    public GameObject _continued;
    public SkillIconManager skillIconManager;
    public GameObject specialIcon;

    private Character_Controller _character;
    private Animator _animator;
    /// <summary>
    /// Needs an attached character, because _character is read without a null check.
    /// </summary>
    public string GetCharacterName {
        get {
            return _character.gameObject.name;
        }
    }

    private float speed_scroll = 5;
    [SerializeField]
    private bool isCenter;
	
    void Awake()
    {
        doScroll = false;
        ownRectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Rebuilds the entry for newIndex, then applies center or side styling. Only a center entry
    /// with a model updates the scene manager's select or price UI. Side entries get shadow mode 2
    /// and a 0.7 image scale. The price string is recomputed only when a model is attached, so an
    /// empty slot keeps its previous _priceString.
    /// </summary>
    public void Configure(int newIndex, bool _isCenter)
    {
        isCenter = _isCenter;
        _characterIndex = newIndex;
        initMesh();
        if (_character != null) {
            _priceString = string.Format ("{0}", CharacterNames.GetLocalizedPrice (_characterNumber));
        }

        if (isCenter) {
            if (_character != null) {
                _character.SetActiveShadow (1);
                if (_isUnlock) {
                    CharacterSelectSceneManager.Instance.ShowSelectButton ();
                } else {
                    CharacterSelectSceneManager.Instance.ShowBuyPrice (_priceString);
                }
            }

            _transformImages.localScale = new Vector3 (1, 1, 1);
            _imageFlower.color = Color.white;
        } else {
            if (_character != null) {
                _character.SetActiveShadow (2);
            }

            _transformImages.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
            _imageFlower.color = color_UnSelect;
        }
    }

    /// <summary>
    /// Rechecks save data only while the entry is locked. When it becomes unlocked, the code shows
    /// the select button, swaps the textures to normal, plays the unlock effects and refreshes the
    /// skill icon.
    /// </summary>
    public void TryUnlock()
    {
        if (!_isUnlock) {
            _isUnlock = SaveData.HasClearedStage(_characterNumber);
            if (_character != null && _isUnlock) {
                CharacterSelectSceneManager.Instance.ShowSelectButton ();
                _character.SetActiveShadow (1);
                // sharedMaterials are material assets, so this texture change reaches every
                // renderer that uses the same materials.
                for (int i = 0; i < _character._meshRenderer.sharedMaterials.Length; i++) {
                    _character._meshRenderer.sharedMaterials [i].mainTexture = _character._texture_Normal;
                }
                _character.enabled = false;
                PlayUnlockEffects ();

                // IsUnlock was just set true, so false is passed here.
                skillIconManager.SetSkillIcon (_character._skillType, !this.IsUnlock);
            }
        }
    }

    /// <summary>
    /// Moves the animator to state 100 only if it is not already there. Voice and effect sound
    /// therefore play once per unlock and are not replayed on later calls. The animator is found
    /// lazily in the character's children and is cleared by ReleaseCharacter.
    /// </summary>
    public void PlayUnlockEffects()
    {
        if (this.IsUnlock) {
            if (_animator == null) {
                _animator = _character.GetComponentInChildren<Animator> ();
            }
            if (_animator != null && _animator.GetInteger (StringKeys.State) != 100) {
                _animator.SetInteger (StringKeys.State, 100);
                SoundManager.Instance.PlayCharacterVoice (GetCharacterName);
                SoundManager.Instance.PlayEffect (List_EffectSound.Select);
            }
        }
    }

    private void initMesh ()
    {
        // Runs first so the previous model goes back to GameResources before _character is
        // replaced.
        ReleaseCharacter();
        // Valid range is 0 to Count-1; with 5 characters, index 5 or -1 gives null.
        if (_characterIndex >= 0 && _characterIndex <= GameResources.Characters.Count - 1) {
            _character = GameResources.Characters [_characterIndex];
        } else {
            _character = null;
        }

        if (_character != null) {
            transform_Character = _character.transform;
        }

        // Null when no character was found, since ReleaseCharacter cleared it above.
        if (transform_Character != null) {
            transform_Character.parent = transform_ParentCharacter;
            transform_Character.localPosition = Vector3.zero;
            transform_Character.localRotation = Quaternion.Euler (new Vector3 (-60, -15, 0));
            transform_Character.localScale = new Vector3 (220, 220, 220);

            _characterNumber = _character._characterNumber;
            _isUnlock = SaveData.HasClearedStage(_characterNumber);

            skillIconManager.SetSkillIcon (_character._skillType, !this.IsUnlock);

            _character.SetInputDirection (Direction.Down);

            // Both branches disable the controller; the only difference is the normal or ghost
            // texture.
            if (_isUnlock) {
                for (int i = 0; i < _character._meshRenderer.sharedMaterials.Length; i++) {
                    _character._meshRenderer.sharedMaterials [i].mainTexture = _character._texture_Normal;
                }
                _character.enabled = false;
            } else {
                for (int i = 0; i < _character._meshRenderer.sharedMaterials.Length; i++) {
                    _character._meshRenderer.sharedMaterials [i].mainTexture = _character._texture_Ghost;
                }
                _character.enabled = false;
            }

            if (_characterNumber == SaveData.SelectedCharacter) {
                object_Select.SetActive (true);
            } else {
                object_Select.SetActive (false);
            }
            if (CharacterUnlockRules.IsSpecialCharacter(_characterNumber)) {
                specialIcon.SetActive (true);
            } else {
                specialIcon.SetActive (false);
            }

            if (CharacterUnlockRules.IsUnlockedCharacter (_characterNumber)) {
                _image_New.enabled = true;
            } else {
                _image_New.enabled = false;
            }
            _continued.SetActive (false);

            _transformImages.gameObject.SetActive (true);
        } else {
            _characterNumber = -1;
            transform_Character = null;
            object_Select.SetActive (false);
            _image_New.enabled = false;
            specialIcon.SetActive (false);
            skillIconManager.Hide ();
            // An index at or past the count shows the image panel with the continued marker. A
            // negative index hides the panel entirely.
            if (_characterIndex >= GameResources.Characters.Count) {
                _transformImages.gameObject.SetActive (true);
                _continued.SetActive (true);
            } else {
                _transformImages.gameObject.SetActive (false);
                _continued.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Hands the model back through AttachUserCharacter and drops the cached references; does
    /// nothing when no model is attached.
    /// </summary>
    public void ReleaseCharacter (){
        if (transform_Character != null) {
             GameResources.AttachUserCharacter (transform_Character.gameObject);
            transform_Character = null;
            _character = null;
            _animator = null;
        }
    }

    /// <summary>
    /// Needs _character to be non-null; unlike LateUpdate, it does no check.
    /// </summary>
    public void ApplySelection()
    {
        if (_isUnlock) {
            _character.SetActiveShadow (1);
            CharacterSelectSceneManager.Instance.ShowSelectButton ();
        } else {
            _character.SetActiveShadow (2);
            CharacterSelectSceneManager.Instance.ShowBuyPrice (_priceString);
        }
    }

    void LateUpdate ()
    {
        // The center band is plus or minus half of the manager's disctance, with exclusive bounds;
        // for example, disctance 400 gives -200 < x < 200. The isCenter flag makes the enter and
        // leave handling run once per transition instead of every frame.
        if (ownRectTransform.localPosition.x > (- CharacterSelectSceneManager.Instance.disctance * 0.5f) && ownRectTransform.localPosition.x < (CharacterSelectSceneManager.Instance.disctance * 0.5f)) {
            if (!isCenter) {
                isCenter = true;
                if (_isUnlock) {
                    if (_character != null) {
                        _character.SetActiveShadow (1);
                    }
                    CharacterSelectSceneManager.Instance.ShowSelectButton ();
                } else {
                    
                    if (_character != null) {
                        _character.SetActiveShadow (2);
                    }
                    CharacterSelectSceneManager.Instance.ShowBuyPrice (_priceString);
                }
            }
        } else {
            if (isCenter) {
                isCenter = false;
                if (_character != null) {
                    _character.SetActiveShadow (2);
                }
            }
        }
    }

    public void SetPosition (int newPos)
    {
        intPosition = newPos;
    }

    public void Hide (int characterIndex)
    {
        _characterIndex = characterIndex;
        gameObject.SetActive (false);
    }

    /// <summary>
    /// Scales the base speed SpeedScroll; factor 0.5 gives 2.5.
    /// </summary>
    public void SetSpeedScale (float factor)
    {
        this.speed_scroll = SpeedScroll * factor;
    }

    public void StartScroll(Direction dir)
    {
        dirScroll = dir;
        BeginScroll ();
    }

    /// <summary>
    /// Resets _time, sets the flag read through Scrolling and takes startPos from the current local
    /// position. Right moves the finish point left by _distance, and any other direction moves it
    /// right; a start x of 0 going Right finishes at -400.
    /// </summary>
    private void BeginScroll ()
    {
        _time = 0;
        doScroll = true;

        startPos = ownRectTransform.localPosition;
        if (dirScroll == Direction.Right) {
            finishPos = startPos + new Vector2 (-_distance, 0);
        } else {
            finishPos = startPos + new Vector2 (_distance, 0);
        }
    }
}
