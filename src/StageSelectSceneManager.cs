/*
 * Prepares the stage-select scene on Start by restoring normal time scale, starting the main BGM
 * if it is silent, and hiding the transition. Leaving the scene, either back to main or into the
 * game, runs through the transition's completion callback. That callback drops the map-box sprites
 * before loading the next scene. Starting a game is refused while the row scroll is still moving.
 */
using UnityEngine;

using Obfuscator.Attribute;

public class StageSelectSceneManager : MonoBehaviour {

    //ステージ選択画面の行を制御してるやつ
    public StageSelectSceneScrollManager scrollManager;
    //ステージセレクト画面のクリックの制御
    public ButtonController stageSelectButton;

    private void Start() {

        //タイムスケールを規定値に戻す
        if (Time.timeScale != 1f) { Time.timeScale = 1f; }

        //BGM再生されていないなら
        if (!SoundManager.Instance.audioSource_BGM.isPlaying) {
            SoundManager.Instance.PlayMainBGM();
        }

        //トランジションを動かす
        Transition_Controller.Instance.HideTransition();

    }

    [DoNotRename]
    public void DoBackButton() {
        StartBackTransition();
    }

    /// <summary>
    /// [戻る]ボタンを押した時に呼ばれる。
    /// </summary>
    public void StartBackTransition() {
        // Both steps wait until the transition has finished covering the screen.
        Transition_Controller.Instance.ShowTransition(() => {
            StageSelectSceneResourceLoader.Instance.ReleaseMapBoxes();
            ChangeSceneManager.Instance.LoadScene(SceneKind.Scene_01_Main, true);
        });
    }

    /// <summary>
    /// ゲームスタートするときによばれるやつ
    /// </summary>
    [DoNotRename]
    public void GameStart() {
        //現在ほかの方向に移動していないか確認
        if (scrollManager.ScrollDelta == 0f) {
            //スクロールを走らせる
            scrollManager.MoveNextStage();

            //トランジションを始めといて、完了したらステージを読み込む
            Transition_Controller.Instance.ShowTransition(LoadGameScene);
        }
        else {
            //スクロール効いてるから殺して終わり
            stageSelectButton.ResetState();
        }
    }
    /// <summary>
    /// トランジションの完了に呼ばれるフォロー
    /// </summary>
    public void LoadGameScene() {
        // The sprites are released first, so map-box lookups must not run after this point.
        StageSelectSceneResourceLoader.Instance.ReleaseMapBoxes();
        ChangeSceneManager.Instance.LoadScene(SceneKind.Scene_02_Game, true);
    }
}
