/*
 * Loads the sprite bundle for the current language from streaming assets and hands its sprites to
 * LanguageManager. LoadLanguageTextures is a coroutine and runs only when started through
 * StartCoroutine. It picks a subfolder from CharacterUnlockRules.defaultLanguage, waits for the
 * cache system, downloads with WWW, and appends any error to GameManager.Instance.logTest. Matched
 * sprites are gathered into one LanguageTextures object and applied in a single call, after which
 * the bundle is unloaded and the request disposed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadAssetBundleManager : MonoBehaviour {

    // global Variable
    AssetBundle myBundle;
    Sprite gameBGSprite;
    string urlString;
    Sprite[] loadedObjects;

    public IEnumerator LoadLanguageTextures()
    {
        string bundleURL = Application.streamingAssetsPath + "/gamelanguagetextures";
        // Korean, Japanese, German, Chinese and French get their own folders; any other language
        // falls back to the english folder.
        if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Korean)
            bundleURL += "/korean";
        else if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese)
            bundleURL += "/japanese";
        else if (CharacterUnlockRules.defaultLanguage == SystemLanguage.German)
            bundleURL += "/german";
        else if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Chinese)
            bundleURL += "/chinese";
        else if (CharacterUnlockRules.defaultLanguage == SystemLanguage.French)
            bundleURL += "/french";
        else
            bundleURL += "/english";

        while(!Caching.ready)
            yield return null;
        WWW www = new WWW(bundleURL);

        while(!www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                GameManager.Instance.logTest += "\nLoadFromCacheOrDownload Error : " + www.error;
            }
            yield return null;
        }

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            GameManager.Instance.logTest += "\nLoadFromCacheOrDownload Error : " + www.error;
        }

        myBundle = www.assetBundle;
        // When no bundle comes back, the language textures are left as they were and only Dispose
        // runs.
        if(myBundle != null)
        {
            loadedObjects = myBundle.LoadAllAssets<Sprite>();

            LanguageTextures languageTextures = new LanguageTextures();
            languageTextures.Language = CharacterUnlockRules.defaultLanguage;

            for(int i = 0; i < loadedObjects.Length; i++)
            {
                // Tries every kind value from 0 to 92 by its enum name; Lenght is the number of
                // LanguageTextureKind values.
                for (int j = 0; j < (int)LanguageTextureKind.Lenght; j++)
                {
                    // string.Compare with no options is culture-sensitive and case-sensitive, so a
                    // sprite whose name differs only in case matches no kind and is dropped.
                    if(string.Compare(loadedObjects[i].name, ((LanguageTextureKind)j).ToString()) == 0)
                    {
                        // 현재 사용중인 번역 텍스트 저장해두기
                        GameLanguageTextureData textureData = new GameLanguageTextureData();
                        textureData.kind = (LanguageTextureKind)j;
                        textureData.sprite = loadedObjects[i];
                        languageTextures.AddTexture(textureData);
                        textureData = null;
                    }
                }
            }

            // 저장해둔 정보로 변경
            LanguageManager.SetTextureLanguage(languageTextures);

            // Unload(false) frees the bundle but keeps the loaded sprites alive, and the stored
            // textures still reference them.
            myBundle.Unload(false);
        }
        www.Dispose();
    }
}
