// Stand-in for the engine's Resources: nothing is packed with the program, so loading a path gives
// a blank asset of the asked type named after the file (a prefab is a bare object outside any scene,
// copied by Instantiate). The same path and type give the same asset until it is destroyed: unloading
// unused assets keeps them, as the engine loads a packed asset again with the same content.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = (path, systemTypeInstance);
            if (loaded.TryGetValue(key, out Object found) && found) return found;
            Object asset = Blank(path, systemTypeInstance);
            if (asset != null) loaded[key] = asset;
            return asset;
        }
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }

        static Object Blank(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject))
            {
                return GameObject.Asset(name);
            }
            if (typeof(Component).IsAssignableFrom(type)) return null;
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
    }
}
