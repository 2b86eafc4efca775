/*
 * Lists every scenery tile and, once a filter is set, serves only the tiles that match it.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaticSceneTileLibrary : ScriptableObject
{
    [SerializeField]
    StaticSceneTile[] _data;

    private StaticSceneTile[] _filteredTiles;

    public StaticSceneTile[] tiles {
        get {
            if (_filteredTiles != null) {
                return _filteredTiles;
            }
            return _data;
        }
    }

    public void SetSegmentFilter(string prefix) {
        var temp = new List<StaticSceneTile>();
        for (int i = 0; i < _data.Length; ++i) {
            var name = _data[i].name.ToLower();
            // The name is lowercased but prefix is matched as given; tiles named with "shared_"
            // pass every filter, and an empty result still replaces _data in tiles.
            if (name.Contains("shared_") || name.Contains(prefix)) {
                temp.Add(_data[i]);
            }
        }
        _filteredTiles = temp.ToArray();
    }

    public void Warmup() {
        float start = Time.realtimeSinceStartup;
        // Decodes all tiles, filtered or not, and logs the time taken.
        for (int j = 0; j < _data.Length; ++j) {
            _data[j].Warmup();
        }
        float end = Time.realtimeSinceStartup;
        Debug.Log("Warmup time: " + (end - start) * 1000.0f + " ms");
    }
}
