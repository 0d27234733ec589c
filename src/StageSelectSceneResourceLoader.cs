/*
 * A scene singleton, found lazily by FindObjectOfType, that holds map-box sprites keyed by
 * MapKind. GetMapSprite searches linearly and falls back to the first entry. Lookups therefore
 * need a non-empty array, which ReleaseMapBoxes removes.
 */
using UnityEngine;

public class StageSelectSceneResourceLoader : MonoBehaviour {
    private static StageSelectSceneResourceLoader _instance;

    public static StageSelectSceneResourceLoader Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<StageSelectSceneResourceLoader>();
            }
            return _instance;
        }
    }

    public void ReleaseMapBoxes() {
        map_Box = null;
    }

    // ゲーム内UIで使われる画像
    // マップ描かれているボックス
    public SpriteResourceInfo[] map_Box;

    /// <summary>
    /// ステージセレクト画面したのボックスの画像取得
    /// </summary>
    public Sprite GetMapSprite(MapKind kind) {
        for (int i = 0; i < map_Box.Length; i++) {
            if (map_Box[i].mapkind == kind) return map_Box[i].sprite;
        }

        // An unmatched kind returns the first sprite instead of null.
        return map_Box[0].sprite;
    }
}
