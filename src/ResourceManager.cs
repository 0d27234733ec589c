/*
 * Registers inspector-assigned prefab groups with GameResources, one entry per frame, after
 * resetting GameResources. Initialize must be called first: it clears isInit and starts the
 * coroutine chain. Once every group has been registered, the chain sets the GameManager resource
 * flag and then isInit. Release drops all the group arrays and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceManager : MonoBehaviour
{
    public ResourceInfo[] resourceInfos;        //ステージに出す可能性があるプレハブをここにいれて、起動時に抽出する
    public ResourceInfo[] resourceBullets;       //弾に関係するものは別で行う
    public ResourceInfo[] resourceMobs;
    public ResourceInfo[] resoureceItems;
    public ResourceInfo[] resoureceBoxes;
    public ResourceInfo[] resoureceGrounds;
    public ResourceInfo[] resoureceDieEffects;
    public ResourceInfo[] resoureceDieParticles;

    public bool isInit;

    public void Initialize()
    {
        isInit = false;
        GameResources.Initialize();
        // Loading spans several frames, so isInit stays false until DoInit finishes, and anything
        // that reads registered resources has to wait for it.
        StartCoroutine("DoInit");
    }

    //***** 初期化 ************************************************
    private IEnumerator DoInit()
    {
        yield return StartCoroutine(LoadResources());
        // Reached only after LoadResources has gone through every group; if a registration throws,
        // the coroutine stops and both flags stay false.
        GameManager.Instance.isInitResources = true;
        isInit = true;
    }



    //***** リソース削除 ************************************************
    public void Release()
    {
        resourceInfos = null;
        resourceBullets = null;

        resourceMobs = null;
        resoureceItems = null;
        resoureceBoxes = null;
        resoureceGrounds = null;
        resoureceDieEffects = null;
        resoureceDieParticles = null;
        // Destroys the whole GameObject, not only this component, so other components on it go
        // too.
        Destroy(this.gameObject);
    }

    //***** 内部関数 ************************************************
    IEnumerator LoadResources()
    {
        //ステージで使うものを読み込む //1ステージ専用のプレハブなどはステージオブジェクト自体が削除されるのでいらない
        for (int i = 0; i < resourceInfos.Length; i++)
        {
            GameResources.RegisterResource(resourceInfos[i]);
            // Yielding after each registration spreads the work over frames: with 3 infos and 2
            // bullets, those two groups take 5 frames. Every group array must be assigned, since a
            // null one fails on Length; an empty array is fine and just adds no frames.
            yield return null;
        }
        //弾に関係するものの読み込み
        for (int i = 0; i < resourceBullets.Length; i++)
        {
            GameResources.RegisterResource(resourceBullets[i]);
            yield return null;
        }
        for (int i = 0; i < resourceMobs.Length; i++)
        {
            GameResources.RegisterResource(resourceMobs[i]);
            yield return null;
        }
        for (int i = 0; i < resoureceItems.Length; i++)
        {
            GameResources.RegisterResource(resoureceItems[i]);
            yield return null;
        }
        for (int i = 0; i < resoureceBoxes.Length; i++)
        {
            GameResources.RegisterResource(resoureceBoxes[i]);
            yield return null;
        }
        for (int i = 0; i < resoureceGrounds.Length; i++)
        {
            GameResources.RegisterResource(resoureceGrounds[i]);
            yield return null;
        }
        for (int i = 0; i < resoureceDieEffects.Length; i++)
        {
            GameResources.RegisterResource(resoureceDieEffects[i]);
            yield return null;
        }
        for (int i = 0; i < resoureceDieParticles.Length; i++)
        {
            GameResources.RegisterResource(resoureceDieParticles[i]);
            yield return null;
        }

        // One extra frame after the last group, so even with all arrays empty the load takes one
        // frame.
        yield return null;
    }
}
