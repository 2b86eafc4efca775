/*
 * Keeps in-memory caches of values from Soomla's KeyValueStorage, one dictionary per type, and
 * defers writes. A Get reads storage only on the first request for a key and caches the parsed
 * value. A Set that changes the cached value turns it into a string and queues the key.
 * WriteBackJob stores one queued key per frame, while _Flush writes the whole queue at once on
 * quit, on focus or pause changes, and before the caches are cleared. Each type has its own cache,
 * so a key set with SetInt and read with GetString is cached separately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Soomla;

public class CachedKeyValueStorage : SingletonMonoBehaviour<CachedKeyValueStorage>
{
    /// <summary>
    /// Raised on the first key WriteBackJob stores after a frame in which nothing was stored, so a
    /// burst of queued keys raises it once; _Flush never raises it.
    /// </summary>
    public static event System.Action OnSave;

    Dictionary<string, string> _strings = new Dictionary<string, string>();
    Dictionary<string, bool> _bools = new Dictionary<string, bool>();
    Dictionary<string, int> _ints = new Dictionary<string, int>();
    Dictionary<string, long> _longs = new Dictionary<string, long>();
    Dictionary<string, float> _floats = new Dictionary<string, float>();

    #region write back

    /// <summary>
    /// Keys waiting to be stored, in order of their first change; _PushString adds each key at most
    /// once.
    /// </summary>
    private List<string> _writeBackQueue = new List<string>();
    /// <summary>
    /// Latest string for every key ever queued; entries stay here after the key is written.
    /// </summary>
    private Dictionary<string, string> _writeBackCache = new Dictionary<string, string>();

    /// <summary>
    /// When false, WriteBackJob stores nothing, but _Flush still writes the whole queue.
    /// </summary>
    private bool _writeBackEnabled = true;

    #endregion

    public static void ClearCache() {
        _instance._ClearCache();
    }

    /// <summary>
    /// Works without an instance: the caches are emptied only when one exists, then the underlying
    /// storage is purged.
    /// </summary>
    public static void Purge() {
        if (_instance != null) {
            _instance._ClearCache();
        }
        KeyValueStorage.Purge();
    }

    public static void Flush() {
        _instance._Flush();
    }

    public static void SetWriteBack(bool isEnabled) {
        _instance._SetWriteBack(isEnabled);
    }

    public static string GetString(string key) {
        return _instance._GetString(key);
    }

    public static void SetString(string key, string val) {
        _instance._SetString(key, val);
    }

    public static bool GetBool(string key, bool defaultVal = false) {
        return _instance._GetBool(key, defaultVal);
    }

    public static void SetBool(string key, bool val) {
        _instance._SetBool(key, val);
    }

    public static int GetInt(string key, int defaultVal = 0) {
        return _instance._GetInt(key, defaultVal);
    }

    public static void SetInt(string key, int val) {
        _instance._SetInt(key, val);
    }

    public static long GetLong(string key, long defaultVal = 0) {
        return _instance._GetLong(key, defaultVal);
    }

    public static void SetLong(string key, long val) {
        _instance._SetLong(key, val);
    }

    public static float GetFloat(string key, float defaultVal = 0) {
        return _instance._GetFloat(key, defaultVal);
    }

    public static void SetFloat(string key, float val) {
        _instance._SetFloat(key, val);
    }

    /// <summary>
    /// Clearing here also runs _Flush, which has nothing to write yet; the write-back coroutine
    /// then runs for the life of this object.
    /// </summary>
    private void Awake() {
        CoreEvents.Initialize();
        _ClearCache();
        StartCoroutine(WriteBackJob());
    }

    void OnApplicationQuit() {
        _Flush();
    }

    /// <summary>
    /// Flushes on every focus change and every pause, whether focus is gained or lost.
    /// </summary>
    void OnApplicationFocus(bool focusState) {
        _Flush();
    }

    void OnApplicationPause(bool pauseStatus) {
        _Flush();
    }

    private IEnumerator WriteBackJob() {
        bool saved = false;

        while (true) {
            // Waits a frame before each check, so at most one key is stored per frame. Example:
            // three keys queued in one frame are stored over the next three frames, and OnSave is
            // raised once, on the first.
            yield return null;

            if (_writeBackEnabled && _writeBackQueue.Count > 0) {
                var key = _writeBackQueue[0];
                _writeBackQueue.RemoveAt(0);
                var val = _writeBackCache[key];
                KeyValueStorage.SetValue(key, val);
                if (!saved) {
                    if (OnSave != null) {
                        OnSave();
                    }
                    saved = true;
                }
            }
            else {
                // A frame with nothing stored re-arms OnSave for the next burst.
                saved = false;
            }
        }
    }

    private void _ClearCache() {
        // Flushing first keeps pending writes when the read caches are dropped; later Gets reload
        // from storage.
        _Flush();
        _strings.Clear();
        _bools.Clear();
        _ints.Clear();
        _longs.Clear();
        _floats.Clear();
    }

    private void _Flush() {
        foreach (var key in _writeBackQueue) {
            // A key whose cached string is missing or null is deleted from storage instead of
            // written.
            bool hasValue = _writeBackCache.ContainsKey(key) && _writeBackCache[key] != null;
            if (hasValue) {
                KeyValueStorage.SetValue(key, _writeBackCache[key]);
            } else {
                KeyValueStorage.DeleteKeyValue(key);
            }
        }

        _writeBackQueue.Clear();
    }

    private void _SetWriteBack(bool isEnabled) {
        _writeBackEnabled = isEnabled;
    }

    private void _PushString(string key, string val) {
        // A key changed again before it is written keeps its place in the queue; only its string
        // is replaced.
        if (!_writeBackQueue.Contains(key)) {
            _writeBackQueue.Add(key);
        }
        if (_writeBackCache.ContainsKey(key)) {
            _writeBackCache[key] = val;
        } else {
            _writeBackCache.Add(key, val);
        }
    }

    // Private core methods.

    private string _GetString(string key) {
        if (_strings.ContainsKey(key)) {
            return _strings[key];
        }

        // Later reads come from _strings, so changes made directly in KeyValueStorage are not seen
        // until the cache is cleared.
        string val = KeyValueStorage.GetValue(key);
        _strings.Add(key, val);
        return val;
    }

    private void _SetString(string key, string val) {
        // Only a new key or a changed value is queued; null is stored as an empty string while the
        // cache keeps null.
        if (!_strings.ContainsKey(key) || string.CompareOrdinal(_strings[key], val) != 0) {
            _PushString(key, val ?? string.Empty);
            _strings[key] = val;
        }
    }

    private bool _GetBool(string key, bool defaultValue) {
        if (_bools.ContainsKey(key)) {
            return _bools[key];
        }

        var valCache = KeyValueStorage.GetValue(key);
        // A missing or empty stored string yields defaultValue, which is then cached, so a later
        // call with another default returns the first one; a malformed string makes bool.Parse
        // throw.
        bool val = string.IsNullOrEmpty(valCache) ? defaultValue : bool.Parse(valCache);
        _bools.Add(key, val);
        return val;
    }

    private void _SetBool(string key, bool val) {
        if (!_bools.ContainsKey(key) || _bools[key] != val) {
            _PushString(key, val.ToString());
            _bools[key] = val;
        }
    }

    private int _GetInt(string key, int defaultValue = 0) {
        if (_ints.ContainsKey(key)) {
            return _ints[key];
        }

        var valCache = KeyValueStorage.GetValue(key);
        // Same rule as _GetBool: GetInt(k, 5) on an empty key caches 5, and GetInt(k, 7)
        // afterwards still returns 5.
        int val = string.IsNullOrEmpty(valCache) ? defaultValue : int.Parse(valCache);
        _ints.Add(key, val);
        return val;
    }

    private void _SetInt(string key, int val) {
        if (!_ints.ContainsKey(key) || _ints[key] != val) {
            _PushString(key, val.ToString());
            _ints[key] = val;
        }
    }

    private long _GetLong(string key, long defaultValue = 0) {
        if (_longs.ContainsKey(key)) {
            return _longs[key];
        }

        var valCache = KeyValueStorage.GetValue(key);
        long val = string.IsNullOrEmpty(valCache) ? defaultValue : long.Parse(valCache);
        _longs.Add(key, val);
        return val;
    }

    private void _SetLong(string key, long val) {
        if (!_longs.ContainsKey(key) || _longs[key] != val) {
            _PushString(key, val.ToString());
            _longs[key] = val;
        }
    }

    private float _GetFloat(string key, float defaultValue = 0) {
        if (_floats.ContainsKey(key)) {
            return _floats[key];
        }

        var valCache = KeyValueStorage.GetValue(key);
        // float.Parse here and float.ToString in _SetFloat both use the current culture.
        float val = string.IsNullOrEmpty(valCache) ? defaultValue : float.Parse(valCache);
        _floats.Add(key, val);
        return val;
    }

    private void _SetFloat(string key, float val) {
        if (!_floats.ContainsKey(key) || _floats[key] != val) {
            _PushString(key, val.ToString());
            _floats[key] = val;
        }
    }
}
