/*
 * A stage-select button that shows one stage number. SetStage hides stages out of reach, or picks
 * a Challenge or Clear state and shows the number, the clear mark and a map-box sprite with its
 * effect color. SetSelected and SetPosition change only the visuals. The cached fly effect drives
 * the box animation at position 0. Awake must run before SetPosition, since it fills that cache.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageButton : MonoBehaviour
{
    /// <summary>
    /// StageSelectSceneScrollManager classへの参照
    /// </summary>
    public StageSelectSceneScrollManager scrollManager;

    [SerializeField] int _stageNumber;
    public int StageNumber { get { return _stageNumber; } }

    public StageButtonState _state;

    public ScorePointUIManager stageNumberMgr;

    // ステージクリアマーク
    public GameObject stageClear;
    // ボックス画像を格納するobject
    public GameObject object_BoxIamage;

    // ボタンの背景
    public Image image_Back;
    // ステージのマップが映ったボックスの絵
    public Image image_MapBox;

    // ボックスに付けられているエフェクト
    public EffectOnBoxImage boxEffect;

    public RectTransform rectTransform;
    public RectTransform rectTransform_Frame;
    public RectTransform rectTransform_Number;



    public GameObject EffectSelect;

    int intPosition;

    readonly float SpeedScroll = 5f;

    UIBoxFlyEffect boxflyEffect;

    private void Awake()
    {
        boxflyEffect = GetComponentInChildren<UIBoxFlyEffect>();
    }

    public void SetStage(int stage)
    {
        _stageNumber = stage;
        // Only stages 1 through bestStage + 1 are shown; with bestStage 3, stages 1 to 4 appear
        // and stage 5 or 0 deactivates the button.
        if ((stage <= 0) || (_stageNumber > SaveData.bestStage + 1))
        {
            gameObject.SetActive(false);
        }
        else
        {
            // ベストステージ+1以下であれば
            // ボタンのステート表示
            if ((_stageNumber == SaveData.bestStage + 1) && (scrollManager.IsLastStageClear == false))
            {
                // Only the next unplayed stage is Challenge, and only while the scroll manager
                // says the last stage is not cleared; with bestStage 3, stage 4 becomes Challenge
                // and stages 1 to 3 become Clear.
                _state = StageButtonState.Challenge;
            }
            else
            {
                _state = StageButtonState.Clear;
            }



            // 画面表示ステージ番号に更新して表示
            stageNumberMgr.ShowNumber(_stageNumber);
            OnVisible();
            gameObject.SetActive(true);
        }
    }

    public void SetSelected(bool flag)
    {
        if (flag == true)
        {
            // Selected gives a fully opaque background and hides EffectSelect, while unselected
            // gives half alpha and shows it.
            image_Back.color = new Color(1f, 1f, 1f, 1.0f);
            EffectSelect.SetActive(false);
        }
        else
        {
            image_Back.color = new Color(1f, 1f, 1f, 0.5f);
            EffectSelect.SetActive(true);
        }
    }
    /// <summary>
    /// 柱の位置を設定する
    /// </summary>
    public void SetPosition(int value)
    {
        // intPosition starts at 0, so a first call with a nonzero value also calls StopFlying.
        if((intPosition == 0) && (value != 0))
        {
            boxflyEffect.StopFlying();
        }
        intPosition = value;

        // Every call with 0 calls StartFlying, including repeated calls.
        if (intPosition == 0)
        {
            boxflyEffect.StartFlying();
        }
    }

    public void Hide(int stage)
    {
        // The number is kept while the button is hidden, and the box effects are reset so a later
        // SetStage starts clean.
        _stageNumber = stage;
        boxEffect.ResetEffects();

        gameObject.SetActive(false);
    }

    private void OnVisible()
    {
        // ステージクリアしたかどうかで、表示を分ける
        if (_state == StageButtonState.Clear)
        {
            stageClear.SetActive(true);
        }
        else stageClear.SetActive(false);

        // ボックス画像を表示する
        object_BoxIamage.SetActive(true);

        // 画面に表示しているステージ番号にもとづいて、マップボックス画像を変化、ボックスエフェクトの色を変化させる
        UpdateMapBox();
    }

    private void UpdateMapBox()
    {
        // The map kind comes from the stage number and selects both the sprite and the effect
        // color.
        MapKind mapKind = GameConfig.GetMapKind(_stageNumber);

        // ステージマップ画像の変化
        image_MapBox.sprite = StageSelectSceneResourceLoader.Instance.GetMapSprite(mapKind);
        // ボックスエフェクトの色変化
        boxEffect.ShowEffectForMap(mapKind);
    }
}
