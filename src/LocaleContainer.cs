using System;
using System.Collections.Generic;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Translations from Resources/Locale: one entry per line, "key TAB English TAB Russian", with \n
/// for a line break. Writes the current language into every [Localized] field, on prefabs and in
/// static fields too, at Awake and on SelectLang.
/// </summary>
public class LocaleContainer : MonoBehaviour
{
    public enum Lang
    {
        EN,
        RU
    }

    const string LangKey = "LocaleContainer_lang";
    const string LocaleResource = "Locale";

    /// <summary>
    /// Every key and every text of an entry points to the entry's texts, indexed by Lang.
    /// </summary>
    static Dictionary<string, string[]> _entries;

    static readonly Dictionary<Type, List<FieldInfo>> _fieldsByType = new Dictionary<Type, List<FieldInfo>>();
    static List<FieldInfo> _staticFields;

    /// <summary>
    /// The values the fields had before the first fill, so every switch translates from them.
    /// </summary>
    readonly Dictionary<MonoBehaviour, Dictionary<FieldInfo, string>> _originals = new Dictionary<MonoBehaviour, Dictionary<FieldInfo, string>>();
    readonly Dictionary<FieldInfo, string> _staticOriginals = new Dictionary<FieldInfo, string>();

    Lang _current = Lang.EN;

    public static LocaleContainer Instance { get; private set; }

    public Lang Current
    {
        get { return _current; }
    }

    /// <summary>
    /// True when a container is running and translations were found.
    /// </summary>
    public static bool IsWorking
    {
        get { return Instance != null && entries.Count > 0; }
    }

    /// <summary>
    /// A key, or a text in any language, gives the text in the current language (English with no
    /// container). Unknown text, null and "" come back unchanged.
    /// </summary>
    public static string Process(string text)
    {
        string[] texts;
        if (string.IsNullOrEmpty(text) || !entries.TryGetValue(text.Trim(), out texts))
        {
            return text;
        }
        return texts[(int)(Instance != null ? Instance._current : Lang.EN)];
    }

    public void SelectLang(Lang lang)
    {
        _current = lang;
        if (SingletonMonoBehaviour<CachedKeyValueStorage>.instance)
        {
            CachedKeyValueStorage.SetInt(LangKey, (int)lang);
        }
        Fill();
    }

    /// <summary>
    /// Starts in the saved language, else English.
    /// </summary>
    void Awake()
    {
        Instance = this;
        if (SingletonMonoBehaviour<CachedKeyValueStorage>.instance)
        {
            int saved = CachedKeyValueStorage.GetInt(LangKey, (int)Lang.EN);
            if (Enum.IsDefined(typeof(Lang), saved))
            {
                _current = (Lang)saved;
            }
        }
        Fill();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    static Dictionary<string, string[]> entries
    {
        get
        {
            if (_entries == null)
            {
                _entries = Load();
            }
            return _entries;
        }
    }

    static Dictionary<string, string[]> Load()
    {
        var result = new Dictionary<string, string[]>();
        var asset = Resources.Load<TextAsset>(LocaleResource);
        if (asset == null)
        {
            Debug.LogWarning("LocaleContainer: no Resources/" + LocaleResource);
            return result;
        }

        int langCount = Enum.GetValues(typeof(Lang)).Length;
        foreach (var rawLine in asset.text.Split('\n'))
        {
            var line = rawLine.TrimEnd('\r');
            if (line.Length == 0 || line[0] == '#')
            {
                continue;
            }

            var columns = line.Split('\t');
            if (columns.Length < langCount + 1)
            {
                Debug.LogWarning("LocaleContainer: bad line " + line);
                continue;
            }

            var texts = new string[langCount];
            for (int i = 0; i < langCount; i++)
            {
                texts[i] = columns[i + 1].Replace("\\n", "\n");
            }

            // The first entry wins when two entries share a key or a text.
            AddEntry(result, columns[0], texts);
            foreach (var text in texts)
            {
                AddEntry(result, text, texts);
            }
        }
        return result;
    }

    static void AddEntry(Dictionary<string, string[]> result, string key, string[] texts)
    {
        key = key.Trim();
        if (key.Length > 0 && !result.ContainsKey(key))
        {
            result.Add(key, texts);
        }
    }

    /// <summary>
    /// Every MonoBehaviour, prefabs included, then the static fields of the game's types.
    /// </summary>
    void Fill()
    {
        var destroyed = new List<MonoBehaviour>();
        foreach (var target in _originals.Keys)
        {
            if (!target)
            {
                destroyed.Add(target);
            }
        }
        destroyed.ForEach(target => _originals.Remove(target));

        foreach (var target in Resources.FindObjectsOfTypeAll<MonoBehaviour>())
        {
            var fields = GetLocalizedFields(target.GetType());
            if (fields.Count == 0)
            {
                continue;
            }

            Dictionary<FieldInfo, string> originals;
            if (!_originals.TryGetValue(target, out originals))
            {
                originals = new Dictionary<FieldInfo, string>();
                _originals.Add(target, originals);
            }
            foreach (var field in fields)
            {
                Translate(target, field, originals);
            }
        }

        foreach (var field in staticFields)
        {
            Translate(null, field, _staticOriginals);
        }
    }

    static void Translate(object target, FieldInfo field, Dictionary<FieldInfo, string> originals)
    {
        string original;
        if (!originals.TryGetValue(field, out original))
        {
            var value = field.GetValue(target);
            original = field.FieldType == typeof(ObscuredString) ? (string)(ObscuredString)value : (string)value;
            originals.Add(field, original);
        }

        // An entry keyed "Type.field" names the field's text; other fields are looked up by their
        // own text.
        string text = Process(field.DeclaringType.Name + "." + field.Name);
        if (text == field.DeclaringType.Name + "." + field.Name)
        {
            text = Process(original);
        }
        if (field.FieldType == typeof(ObscuredString))
        {
            field.SetValue(target, (ObscuredString)text);
        }
        else
        {
            field.SetValue(target, text);
        }
    }

    static bool IsLocalized(FieldInfo field)
    {
        return field.IsDefined(typeof(LocalizedAttribute), false)
            && (field.FieldType == typeof(string) || field.FieldType == typeof(ObscuredString))
            && !field.IsLiteral && !field.IsInitOnly;
    }

    /// <summary>
    /// Instance fields of the type and its bases, private ones included.
    /// </summary>
    static List<FieldInfo> GetLocalizedFields(Type type)
    {
        List<FieldInfo> fields;
        if (!_fieldsByType.TryGetValue(type, out fields))
        {
            fields = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsLocalized(field))
                    {
                        fields.Add(field);
                    }
                }
            }
            _fieldsByType.Add(type, fields);
        }
        return fields;
    }

    /// <summary>
    /// Static fields of every closed type in the game's assembly.
    /// </summary>
    static List<FieldInfo> staticFields
    {
        get
        {
            if (_staticFields == null)
            {
                _staticFields = new List<FieldInfo>();
                foreach (var type in typeof(LocaleContainer).Assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters)
                    {
                        continue;
                    }
                    foreach (var staticField in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (IsLocalized(staticField))
                        {
                            _staticFields.Add(staticField);
                        }
                    }
                }
            }
            return _staticFields;
        }
    }
}
