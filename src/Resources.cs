/*
 * Because it sits in the global namespace, this class is what unqualified Resources calls reach,
 * and it keeps a path-keyed cache so repeated Load calls return the same object. While LoadStop is
 * set, paths not yet cached return null unless the caller passes checkLoadStop false. CleanCache
 * empties the cache, and the remaining members forward straight to Unity.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ロード済みのリソースをキャッシュし、もう一度取りに行く手間なくロードします
/// </summary>
public static class Resources
{
    static Dictionary<string, Object> Cache = new Dictionary<string, Object>();

    public static bool LoadStop = false;

    public static Object Load(string path,bool checkLoadStop = true)
    {
        // A null result is stored too, so later calls for a missing path return null without
        // asking Unity again until CleanCache runs.
        if (!Cache.ContainsKey(path))
        {
            if (checkLoadStop == true && LoadStop == true) return null;
            Cache[path] = UnityEngine.Resources.Load(path);
        }

        return Cache[path];
    }

	public static Object Load(string path , System.Type systemTypeInstance, bool checkLoadStop = true)
	{
		// A cached object of the wrong type is reloaded with the requested type, replacing the
		// entry.
		if (!Cache.ContainsKey(path) || !systemTypeInstance.IsInstanceOfType(Cache[path]))
		{
			if (checkLoadStop == true && LoadStop == true) return null;
			Object loaded = UnityEngine.Resources.Load(path, systemTypeInstance);
			// If the typed reload finds nothing, the existing entry is kept and null is returned,
			// so each path holds only one cached object.
			if (loaded == null && Cache.ContainsKey(path)) return null;
			Cache[path] = loaded;
		}

		return Cache[path];
	}

    /// <summary>
    /// 読み込んだアセットを全て解放
    /// </summary>
    public static void CleanCache()
    {
        Cache.Clear();
    }

    /// <summary>
    /// どこからも参照されてない読み込んだ全てのアセットを解放
    /// </summary>
    public static void UnloadUnusedAssets()
    {
        UnityEngine.Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 指定したアセットを解放
    /// </summary>
    /// <param name="assetToUnload"></param>
    public static void UnloadAsset(Object assetToUnload)
    {
        UnityEngine.Resources.UnloadAsset(assetToUnload);
    }

    /// <summary>
    /// リソースを読み込む。読み込んだリソースはすべて解放可能となる。
    /// 現在のシーンで同じリソースを何度も読み込む場合はLoad()の代わりに使うと効果的だが、
    /// 同じリソースを複数シーンをまたいで使うことができない
    /// </summary>
    static public T Load<T>(string path) where T : Object
    {
        return UnityEngine.Resources.Load<T>(path);
    }

    /// <summary>
    /// シーンに存在するタイプが同じ全てのオブジェクトを取得する
    /// </summary>
    static public Object[] FindObjectsOfTypeAll(System.Type type)
    {
        return UnityEngine.Resources.FindObjectsOfTypeAll(type);
    }

}
