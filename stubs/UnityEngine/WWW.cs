// Stand-in for UnityEngine.WWW, AssetBundle and Caching (Unity engine): a download that is done at once and gives an empty bundle (no art here).
using System;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        public WWW(string url) { Debug.Log("WWW: " + url); }
        public bool isDone => true;
        public string error => null;
        public AssetBundle assetBundle { get; } = new AssetBundle();
        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        public T[] LoadAllAssets<T>() where T : Object => new T[0];
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public static class Caching
    {
        public static bool ready => true;
    }
}
