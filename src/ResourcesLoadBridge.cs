/*
 * Loads from Resources synchronously but reports through callbacks that run before the method
 * returns. A missing asset reaches the callback as null, and the second callback argument is
 * always null.
 */
using System;
using UnityEngine;

namespace Framework
{
    public static class ResourcesLoadBridge
    {
        public static void LoadPrefab(string path, Action<GameObject, object[]> callback)
        {
            GameObject go = null;
            var asset = Resources.Load<GameObject>(path);
            if (asset)
            {
                go = UnityEngine.Object.Instantiate(asset);
                // The copy takes the last path segment as its name: 'UIPrefabs/ShopWindow' gives
                // 'ShopWindow'.
                go.name = path.Substring(path.LastIndexOf('/') + 1);
            }
            if (callback != null)
                callback(go, null);
        }

        // "Textures/Cars@car1" is the sprite car1 of the texture Textures/Cars.
        public static void LoadSprite(string path, Action<Sprite, object[]> callback)
        {
            Sprite sprite = null;
            int at = path.IndexOf('@');
            if (at < 0)
                sprite = Resources.Load<Sprite>(path);
            else
            {
                string name = path.Substring(at + 1);
                // Splits at the first '@', loads every sprite under the left part and takes the
                // first one named like the right part, or null if none matches.
                sprite = Array.Find(Resources.LoadAll<Sprite>(path.Substring(0, at)), sp => sp.name == name);
            }
            if (callback != null)
                callback(sprite, null);
        }
    }
}
