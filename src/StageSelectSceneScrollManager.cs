using UnityEngine;

/// <summary>
/// Row of stage buttons on the stage select screen. The middle button shows the chosen stage and
/// the others its neighbours. Left and right (the pad's arrows or the arrow keys) step the choice
/// from stage 1 up to one past the best stage, and MoveNextStage hands it to
/// GameManager.selectStage, the stage that practice mode plays.
/// </summary>
public class StageSelectSceneScrollManager : MonoBehaviour {

    // Left and right arrows of the screen
    public GamePadScrollManager padScrollManager;

    // Distance between two buttons of the row, and buttons crossed per second while it slides.
    public float buttonInterval = 400f;
    readonly float scrollSpeed = 6f;

    StageButton[] stageButtons;
    int selectedStage;
    int lastStage;
    float scrollDelta;
    bool isStarted;
    Direction padDirection;

    /// <summary>
    /// Buttons the row still has to slide, 0 while it stands still.
    /// </summary>
    public float ScrollDelta { get { return scrollDelta; } }

    /// <summary>
    /// True once the last stage of the game is cleared.
    /// </summary>
    public bool IsLastStageClear { get { return SaveData.bestStage >= GameConfig.MaxMapValue; } }

    private void Awake() {
        stageButtons = GetComponentsInChildren<StageButton>();
        for (int i = 0; i < stageButtons.Length; i++) {
            stageButtons[i].scrollManager = this;
        }
    }

    private void Start() {
        lastStage = SaveData.bestStage + 1;
        if (lastStage > GameConfig.MaxMapValue) { lastStage = GameConfig.MaxMapValue; }
        selectedStage = GameManager.Instance.selectStage;
        if (selectedStage > lastStage) { selectedStage = lastStage; }
        if (selectedStage < 1) { selectedStage = 1; }
        ShowStages();
    }

    private void Update() {
        if (scrollDelta != 0f) {
            float step = Time.deltaTime * scrollSpeed;
            if (Mathf.Abs(scrollDelta) <= step) { scrollDelta = 0f; }
            else { scrollDelta -= (scrollDelta > 0f) ? step : -step; }
            PlaceButtons();
            return;
        }
        if (isStarted) { return; }

        // A held pad arrow steps once; it has to be let go before the next step.
        Direction dir = (padScrollManager != null) ? padScrollManager.DragDirection : Direction.None;
        bool padPressed = (dir != Direction.None) && (dir != padDirection);
        padDirection = dir;
        if (Input.GetKeyDown(KeyCode.RightArrow) || (padPressed && dir == Direction.Right)) {
            Scroll(1);
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow) || (padPressed && dir == Direction.Left)) {
            Scroll(-1);
        }
    }

    /// <summary>
    /// The chosen stage is the one the game scene starts; the row takes no more input.
    /// </summary>
    public void MoveNextStage() {
        isStarted = true;
        GameManager.Instance.selectStage = selectedStage;
    }

    private void Scroll(int step) {
        int stage = selectedStage + step;
        if (stage < 1 || stage > lastStage) { return; }
        selectedStage = stage;
        // The buttons show their new stages at once and slide in from where those stages were.
        scrollDelta = step;
        ShowStages();
        SoundManager.Instance.PlayUniqueEffect(List_EffectSound.Button_01);
    }

    private void ShowStages() {
        int middle = stageButtons.Length / 2;
        for (int i = 0; i < stageButtons.Length; i++) {
            int stage = selectedStage + i - middle;
            if (stage > lastStage) {
                stageButtons[i].Hide(stage);
            }
            else {
                stageButtons[i].SetStage(stage);
            }
            stageButtons[i].SetSelected(i == middle);
            stageButtons[i].SetPosition(i - middle);
        }
        PlaceButtons();
    }

    private void PlaceButtons() {
        int middle = stageButtons.Length / 2;
        for (int i = 0; i < stageButtons.Length; i++) {
            stageButtons[i].transform.localPosition = new Vector3((i - middle + scrollDelta) * buttonInterval, 0f, 0f);
        }
    }
}
