/*
 * Runs the box-opening screen, where 100 coins buy one random character reveal. OpenBox spends the
 * coins, asks PickRandomCharacter for a number, records it in SaveData, and parents that
 * character's model under the display transform. ShowCharacter and ShowCharacterEnd then play the
 * reveal and bring up the info panel and buttons, and SettingNewBox resets the screen for another
 * box. The shown model and its cached Animator are shared between these methods and are handed
 * back by DestroyCurrentCharacter before a new pick or a scene change.
 */
using UnityEngine;
using System.Collections.Generic;
using Obfuscator.Attribute;

public class OpenCharacterBoxSceneManager : MonoBehaviour
{
    public Transform    _transform_Parent_Character;
    public ButtonController button_OpenBox;
    public ButtonController button_NewBox;
    public ButtonController button_Back;
    public GameObject   object_TryAgain;   // "ลองใหม่" (มีเหรียญพอเปิดใหม่)
    public GameObject   object_NotEnoughCoin; // "ไม่พอ" (เหรียญไม่พอ)
    public Animator     ani_character;
    public Animator     ani_baby;
    public ParticleSystem particle_Firework;
    public GameObject   button_SelectCharacter;

    private bool             inputClickBlock;
    /// <summary>
    /// Number of the last picked character, read later by the info panel and by SelectCharacter.
    /// </summary>
    private int              characterNumber;
    private GameObject       currenObjShowCharacter;
    private Transform        m_ShownItem;
    private Character_Controller m_ShownCharacter;
    private Animator         m_ShownAnimator;
    /// <summary>
    /// Result of ShouldGiveNewCharacter for the last pick; ShowCharacterEnd uses it to show or hide
    /// the "new" badge.
    /// </summary>
    private bool             m_ShownIsNewCharacter;

    public ScorePointUIManager ui_coinCount;
    public CharacterInfoManager characterInfoManager;
    public GameObject       object_New;
    public GameObject       effect_UseCoin;
    public GameObject       button_CharacterAnimation;
    public SkillIconManager _skillIconManager;
    public GameObject       specialIcon;

    void Start()
    {
        ani_baby.PlayInFixedTime("Ani_Idle");
        // Parks the display parent at y 1000, as OpenBox does before each reveal.
        _transform_Parent_Character.localPosition = new Vector3(0, 1000, 0);
        Transition_Controller.Instance.HideTransition(null);
        button_OpenBox.gameObject.SetActive(true);
        button_SelectCharacter.SetActive(false);
        button_NewBox.gameObject.SetActive(false);
        ui_coinCount.ShowNumber(SaveData.coin);
        // The 100-coin threshold matches the price OpenBox deducts.
        if (SaveData.coin >= 100)
        {
            button_OpenBox.SetGray(false);
            object_NotEnoughCoin.SetActive(false);
        }
        else
        {
            button_OpenBox.SetGray(true);
            object_NotEnoughCoin.SetActive(true);
        }
        characterInfoManager.Hide();
        button_CharacterAnimation.SetActive(false);
        object_New.SetActive(false);
    }

    [DoNotRename]
    public void AnimationCharacter()
    {
        // The Animator is fetched once per shown character; DestroyCurrentCharacter clears it so
        // the next character gets its own.
        if (m_ShownAnimator == null)
        {
            m_ShownAnimator = m_ShownCharacter.GetComponentInChildren<Animator>();
        }
        // State 100 is set only if it isn't already set, so repeated taps don't replay the select
        // sound.
        if (m_ShownAnimator != null && m_ShownAnimator.GetInteger(StringKeys.State) != 100)
        {
            m_ShownAnimator.SetInteger(StringKeys.State, 100);
            SoundManager.Instance.PlayEffect(List_EffectSound.Select);
        }
    }

    [DoNotRename]
    public void ShowCharacter()
    {
        particle_Firework.Play(true);
        ani_character.PlayInFixedTime("Ani_Show");
    }

    [DoNotRename]
    public void ShowCharacterEnd()
    {
        if (m_ShownCharacter != null)
        {
            SoundManager.Instance.PlayCharacterVoice(m_ShownCharacter.gameObject.name);
        }
        characterInfoManager.ShowCharacter(characterNumber);
        button_SelectCharacter.SetActive(true);
        button_NewBox.gameObject.SetActive(true);
        if (SaveData.coin >= 100)
        {
            button_NewBox.SetGray(false);
            object_TryAgain.SetActive(true);
            object_NotEnoughCoin.SetActive(false);
        }
        else
        {
            button_NewBox.SetGray(true);
            object_TryAgain.SetActive(false);
            // Moves the not-enough-coin label to x 300 and keeps its current y.
            object_NotEnoughCoin.transform.localPosition =
                new Vector3(300, object_NotEnoughCoin.transform.localPosition.y, 0);
            object_NotEnoughCoin.SetActive(true);
        }
        if (m_ShownIsNewCharacter)
        {
            object_New.SetActive(true);
        }
        else
        {
            object_New.SetActive(false);
        }
        button_CharacterAnimation.SetActive(true);
        button_Back.gameObject.SetActive(true);
    }

    /// <summary>
    /// Decides whether this box draws from characters not yet recorded in SaveData. The recorded
    /// count is divided by the total number of characters. For example, 5 of 20 gives 0.25, so a
    /// roll below 60 gives a new one.
    /// </summary>
    bool ShouldGiveNewCharacter()
    {
        // Once the count reaches the total, only recorded characters can be drawn.
        if (SaveData.GetClearedStageCount() >= GameResources.Characters.Count)
        {
            return false;
        }
        // With a count of exactly 1, the box always draws from the unrecorded pool.
        if (SaveData.GetClearedStageCount() == 1)
        {
            return true;
        }
        int roll = CharacterUnlockRules.PickRandomValue(0, 100);
        float ownedShare = (float)SaveData.GetClearedStageCount() / GameResources.Characters.Count;
        bool giveNew = false;
        if (ownedShare < 0.2f)
        {
            if (roll < 80) { giveNew = true; }
        }
        else if (ownedShare < 0.3f)
        {
            if (roll < 60) { giveNew = true; }
        }
        else if (ownedShare < 0.5f)
        {
            if (roll < 40) { giveNew = true; }
        }
        else
        {
            if (roll < 20) { giveNew = true; }
        }
        return giveNew;
    }

    /// <summary>
    /// Builds a weighted pool of eligible numbers and draws one entry. For example, with one
    /// special and two normal eligible characters, the pool has 3 + 10 + 10 = 23 entries, so the
    /// special one comes up 3 times in 23.
    /// </summary>
    public int PickRandomCharacter()
    {
        m_ShownIsNewCharacter = ShouldGiveNewCharacter();
        List<int> list = new List<int>();
        // Starts at index 1, so the character at index 0 never enters the pool.
        for (int i = 1; i < GameResources.Characters.Count; i++)
        {
            Character_Controller obj = GameResources.Characters[i].GetComponent<Character_Controller>();
            if (obj != null)
            {
                int number = obj._characterNumber;
                // Eligible means unrecorded when a new character is due, or recorded otherwise.
                if (m_ShownIsNewCharacter && !SaveData.HasClearedStage(number) ||
                    !m_ShownIsNewCharacter && SaveData.HasClearedStage(number))
                {
                    int copies;
                    if (CharacterUnlockRules.IsSpecialCharacter(number))
                    {
                        copies = 3;
                    }
                    else
                    {
                        copies = 10;
                    }
                    for (int j = 0; j < copies; j++) { list.Add(number); }
                }
            }
        }
        if (list.Count == 0)
        {
            // If no character matches, the draw falls back to number 1.
            return 1;
        }
        // The value is used directly as an index, so it must fall within 0 to list.Count - 1.
        int randValue = CharacterUnlockRules.PickRandomValue(0, list.Count);
        return list[randValue];
    }

    [DoNotRename]
    public void OpenBox()
    {
        // Without 100 coins nothing changes, so the box can't be opened on credit.
        if (SaveData.coin < 100) { return; }

        button_CharacterAnimation.SetActive(false);
        button_Back.gameObject.SetActive(false);
        _transform_Parent_Character.localPosition = new Vector3(0, 1000, 0);
        effect_UseCoin.SetActive(true);
        SaveData.AddCoin(-100);
        ui_coinCount.ShowNumber(SaveData.coin);
        // The previous model must be handed back before the pick replaces m_ShownCharacter.
        DestroyCurrentCharacter();
        characterNumber = PickRandomCharacter();
        // This runs after the pick, so m_ShownIsNewCharacter reflects the records as they were
        // before this box.
        SaveData.AddClearedStage(characterNumber);
        FacebookManager.Instance.LogCharacterPick(m_ShownIsNewCharacter, characterNumber);
        m_ShownCharacter = GameResources.FindCharacter(characterNumber);
        if (m_ShownCharacter != null)
        {
            _skillIconManager.SetSkillIcon(m_ShownCharacter._skillType, false);
            if (CharacterUnlockRules.IsSpecialCharacter(m_ShownCharacter._characterNumber))
            {
                specialIcon.SetActive(true);
            }
            else
            {
                specialIcon.SetActive(false);
            }
            m_ShownItem = m_ShownCharacter.transform;
            m_ShownItem.parent = _transform_Parent_Character;
            m_ShownItem.localPosition = Vector3.zero;
            // Fixed pose and 250× scale put the model in the box's display space.
            m_ShownItem.localRotation = Quaternion.Euler(new Vector3(-65, -15, 0f));
            m_ShownItem.localScale = new Vector3(250, 250, 250);
            m_ShownCharacter.SetActiveShadow(3);
            m_ShownCharacter.SetInputDirection(Direction.Down);
            for (int i = 0; i < m_ShownCharacter._meshRenderer.sharedMaterials.Length; i++)
            {
                // Writing to sharedMaterials changes the texture on the material assets
                // themselves, so every renderer using them shows the normal texture.
                m_ShownCharacter._meshRenderer.sharedMaterials[i].mainTexture = m_ShownCharacter._texture_Normal;
            }
            // Disabling the controller stops its per-frame logic while the model is on display.
            m_ShownCharacter.enabled = false;
        }
        button_OpenBox.gameObject.SetActive(false);
        currenObjShowCharacter = null;
        ani_baby.PlayInFixedTime("Ani_Open");
        // Saves the coin deduction and the new record together.
        SaveData.SavePrefs();
    }

    public void SelectCharacter()
    {
        // inputClickBlock is never cleared in this class, so only the first select or back tap
        // leaves the scene.
        if (!inputClickBlock)
        {
            inputClickBlock = true;
            AnimationCharacter();
            SaveData.SelectedCharacter = characterNumber;
            SaveData.SavePrefs();
            // The half-second delay lets the select animation start before the transition covers
            // the screen.
            Invoke("GotoMainScene_SelectCharacter", 0.5f);
        }
    }

    public void GotoMainScene_SelectCharacter()
    {
        Transition_Controller.Instance.ShowTransition(ChangeScene);
    }

    [DoNotRename]
    public void SettingNewBox()
    {
        DestroyCurrentCharacter();
        ani_character.PlayInFixedTime("Ani_Hide");
        ani_baby.PlayInFixedTime("Ani_Show2");
        characterInfoManager.Hide();
        button_SelectCharacter.SetActive(false);
        button_NewBox.gameObject.SetActive(false);
        // The open button goes gray without enough coins, but it stays visible; OpenBox still
        // checks the coins itself.
        if (SaveData.coin >= 100)
        {
            button_OpenBox.SetGray(false);
        }
        else
        {
            button_OpenBox.SetGray(true);
        }
        button_OpenBox.gameObject.SetActive(true);
        object_New.SetActive(false);
    }

    /// <summary>
    /// Returns the model to GameResources through AttachUserCharacter instead of destroying it. All
    /// three references are cleared so later calls won't act on the returned object.
    /// </summary>
    void DestroyCurrentCharacter()
    {
        if (m_ShownItem != null)
        {
            GameResources.AttachUserCharacter(m_ShownItem.gameObject);
            m_ShownItem = null;
            m_ShownCharacter = null;
            m_ShownAnimator = null;
        }
    }

    [DoNotRename]
    public void GotoMainScene()
    {
        if (!inputClickBlock)
        {
            inputClickBlock = true;
            Transition_Controller.Instance.ShowTransition(ChangeScene);
        }
    }

    /// <summary>
    /// Runs as the transition's callback and hands the model back before SwapScene loads the next
    /// scene.
    /// </summary>
    void ChangeScene()
    {
        DestroyCurrentCharacter();
        ChangeSceneManager.Instance.SwapScene();
    }
}
