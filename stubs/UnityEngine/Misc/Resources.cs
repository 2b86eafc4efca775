// Stand-in for Unity's Resources (UnityEngine): loads a text file shipped in the Resources folder
// next to the program (as a TextAsset); null when there is none. FindObjectsOfTypeAll sees every
// object, prefabs included.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) {
            if (path == null) return null;
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            var dir = Path.GetDirectoryName(Path.Combine(folder, path));
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*")) {
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object {
            var list = new List<T>();
            foreach (var o in Engine.AllObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }
}
