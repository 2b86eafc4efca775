/*
 * Holds a counter of attempts to show the login screen, stored in a settings asset loaded lazily
 * from Resources. On first use the static accessor loads the asset by name. If no asset is found,
 * it falls back to a new in-memory instance whose counter reads 0.
 */
using UnityEngine;

public class VkCrazyRoadCopsSettings : ScriptableObject {
    private const string AssetName = "VkCrazyRoadCopsSettings";
    private const string soomSettingsPath = "Resources";
    private const string soomSettingsAssetExtension = ".asset";

    public static int AttemptShowsLoginScreenCount {
        get { return Instance._attemptShowsLoginScreenCount; }
    }

    /// <summary>
    /// Public so that Unity serializes it into the asset.
    /// </summary>
    public int _attemptShowsLoginScreenCount = 0;

    private static VkCrazyRoadCopsSettings _instance;

    private static VkCrazyRoadCopsSettings Instance {
        get {
            if (_instance == null) {
                // Resources.Load returns null when no asset with this name exists under a
                // Resources folder, and the as cast also gives null for an asset of another type.
                _instance = Resources.Load(AssetName) as VkCrazyRoadCopsSettings;
                if (_instance == null) {
                    _instance = CreateInstance<VkCrazyRoadCopsSettings>();
                }
            }
            return _instance;
        }
    }
}
