/*
 * Static helpers for GameObjects: instantiating a prefab loaded from Resources, hiding an object
 * before it is destroyed, and cloning an object under a given parent or under the source's own
 * parent. The shorter Destroy and Clone overloads forward to the fuller ones with a zero delay or
 * a null parent.
 */
using UnityEngine;

namespace JALNEDOR
{
    public static class GameObjectExtensions 
    {
        /// <summary>
        /// ResourcesからPrefabを取得して、インスタンス化したものを返す
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
	    public static GameObject CreateFromResources(string path)
	    {
            // A null result covers both a missing asset and a wrong path; the method logs and
            // returns null instead of throwing.
            var pre = Resources.Load(path, true);
            if (pre == null)
            {
                Debug.Log("Prefabが存在しないか、Pathが間違っています。\nPath : " + path);
                return null;
            }

            // The instance replaces the loaded asset in pre, so the GameObject check below is made
            // on the instance, not on the asset.
            pre = Object.Instantiate(pre);
            var go = pre as GameObject;
            if (go == null)
            {
                Debug.Log("指定されたPrefabはGameObjectではありません。");
                return null;
            }

            go.name = pre.name;
            return go;
	    }

        public static void Destroy(this GameObject gameObject)
        {
            Destroy(gameObject, 0);
        }

        /// <summary>
        /// Returns at once on null. In the editor the object is destroyed immediately and time is
        /// ignored. Otherwise it is deactivated, renamed, detached, shrunk to zero and moved to the
        /// origin before Object.Destroy runs after time seconds, so it stays hidden and out of its
        /// old hierarchy during the delay.
        /// </summary>
        public static void Destroy(this GameObject gameObject, float time)
        {
            if (gameObject == null)
            {
                return;
            }

            if (Application.isEditor)
            {
                Object.DestroyImmediate(gameObject);
                return;
            }

            gameObject.SetActive(false);
            gameObject.name = "__DestroyGameObject";
            gameObject.transform.parent = null;
            gameObject.transform.localScale = Vector3.zero;
            gameObject.transform.localPosition = Vector3.zero;

            // Materialがあるかチェック
            if (gameObject != null && gameObject.GetComponent<Renderer>() != null && gameObject.GetComponent<Renderer>().material != null)
            {
                // テクスチャ簡易開放
                gameObject.GetComponent<Renderer>().material.mainTexture = null;
                // The texture is cleared before the material, so the renderer holds neither once
                // destruction happens.
                gameObject.GetComponent<Renderer>().material = null;
            }

            if (Application.isEditor)
            {
                Object.DestroyImmediate(gameObject);
            }
            else
            {
                Object.Destroy(gameObject, time);
            }
        }

        public static GameObject Clone(this GameObject gameObject)
        {
            return Clone(gameObject, null);
        }

        public static T Clone<T>(this GameObject gameObject) where T : class
        {
            return Clone<T>(gameObject, null);
        }

        /// <summary>
        /// Returns null for a null source. The copy keeps the source's name and goes under parent,
        /// or under the source's parent when parent is null. Passing false to SetParent keeps the
        /// copy's local values instead of its world pose.
        /// </summary>
        public static GameObject Clone(this GameObject gameObject, Transform parent)
        {
            if (gameObject == null)
                return null;

            var newGameObject = Object.Instantiate(gameObject) as GameObject;
            newGameObject.name = gameObject.name;

            if (parent == null)
            {
                newGameObject.transform.SetParent(gameObject.transform.parent, false);
            }
            else
            {
                newGameObject.transform.SetParent(parent.transform, false);
            }
            return newGameObject;
        }

        /// <summary>
        /// Builds the copy the same way as the non-generic overload and returns its T component, or
        /// null when it has none. The copy stays in the scene either way.
        /// </summary>
        public static T Clone<T>(this GameObject gameObject, Transform parent) where T : class
        {
            if (gameObject == null)
                return null;

            var newGameObject = Object.Instantiate(gameObject) as GameObject;
            newGameObject.name = gameObject.name; 

            if (parent == null)
            {
                newGameObject.transform.SetParent(gameObject.transform.parent, false);
            }
            else
            {
                newGameObject.transform.SetParent(parent.transform, false);
            }

            return newGameObject.GetComponent<T>();
        }
    }
}
