// Stand-in for Unity's Resources (UnityEngine): loads an asset by path from a registry the host
// fills, or a text file shipped in the Resources folder next to the program (as a TextAsset); null
// when there is none. FindObjectsOfTypeAll sees every object, prefabs included.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Registry = new Dictionary<string, Object>();

        public static Object Load(string path) {
            Object asset;
            if (path == null) return null;
            if (s_Registry.TryGetValue(path, out asset)) return asset;
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            var dir = Path.GetDirectoryName(Path.Combine(folder, path));
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*")) {
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static Object[] FindObjectsOfTypeAll(Type type) { return new List<Object>(Engine.AllObjects(type)).ToArray(); }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object {
            var list = new List<T>();
            foreach (var o in Engine.AllObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }
}
