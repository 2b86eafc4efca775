// Replacement for Soomla's KeyValueStorage: keeps the keys in a plain JSON file (a string-to-string
// map) in Application.persistentDataPath, read on first use (again when that folder changes or
// its file is gone) and rewritten on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Soomla
{
    public static class KeyValueStorage
    {
        public const string FileName = "keyvalue.json";

        private static Dictionary<string, string> s_Values;
        private static string s_Folder;
        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions {
            WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public static string GetValue(string key) {
            string value;
            return Values.TryGetValue(key, out value) ? value : null;
        }

        public static void SetValue(string key, string val) {
            Values[key] = val;
            Save();
        }

        public static void DeleteKeyValue(string key) {
            if (Values.Remove(key)) Save();
        }

        public static void Purge() {
            Values.Clear();
            Save();
        }

        private static Dictionary<string, string> Values {
            get {
                EnsureLoaded();
                return s_Values;
            }
        }

        internal static void EnsureLoaded() {
            string folder = Application.persistentDataPath;
            string path = Path.Combine(folder, FileName);
            // Unlike Soomla, which reads each key through the platform's native storage, this stub
            // caches the file's map and rereads it only when the persistent-data folder changes or
            // the file is gone while keys are cached.
            if (s_Values != null && s_Folder == folder && (s_Values.Count == 0 || File.Exists(path))) return;
            s_Folder = folder;
            s_Values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        private static void Save() {
            Directory.CreateDirectory(s_Folder);
            string path = Path.Combine(s_Folder, FileName);
            string temp = path + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(s_Values, s_Options));
            File.Move(temp, path, true);
        }
    }
}
