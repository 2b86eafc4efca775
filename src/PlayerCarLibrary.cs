/*
 * Holds the player car prefabs and a set of display copies. Awake drops editor-only prefabs, then
 * instantiates each remaining one, caches its indicator values by name, strips its gameplay
 * components, moves it to the SecondCamera layer under this object and hides it.
 * isInstantiatingPlayerCars is true while that runs. CreateCar and GetTitle look up prefabs by
 * name, while SetVisibleCar toggles a copy's children and renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCarLibrary : SingletonMonoBehaviour<PlayerCarLibrary>
{
    [SerializeField]
    private List<PlayerCar> _playerCarsPrefabsList = new List<PlayerCar>();

    private readonly List<GameObject> _playerCarsList = new List<GameObject>();
    private readonly Dictionary<string, PlayerCar.IndicatorValues> _indicatorValues = new Dictionary<string, PlayerCar.IndicatorValues>();

    public List<GameObject> Cars
    {
        get { return _playerCarsList; }
    }

    public List<PlayerCar> CarsPrefabs
    {
        get { return _playerCarsPrefabsList; }
    }

    public static bool isInstantiatingPlayerCars { get; private set; }


    public PlayerCar.IndicatorValues GetIndicatorValues(string name)
    {
        PlayerCar.IndicatorValues result = null;

        if (_indicatorValues.TryGetValue(name, out result))
        {
            return result;
        }
        return null;
    }

    private void Awake()
    {
        isInstantiatingPlayerCars = true;

        // Removing entries from the serialized list itself means CarsPrefabs, CreateCar and
        // GetTitle never see editor-only cars after Awake.
        _playerCarsPrefabsList.RemoveAll((a) => a.isEditorOnly);
        foreach (var entry in _playerCarsPrefabsList)
        {
            var go = Instantiate(entry.gameObject);
            // Instantiate gives the copy a "(Clone)" suffix. Restoring the prefab name keeps the
            // dictionary key equal to the prefab name. Two prefabs with the same name make
            // Dictionary.Add throw.
            go.name = entry.gameObject.name;
            // Indicator values must be read here, before Deactivate destroys the PlayerCar
            // component.
            _indicatorValues.Add(go.name, go.GetComponent<PlayerCar>().GetIndicatorValues());
            Deactivate(go);
            _playerCarsList.Add(go);
        }

        SetVisibleCarList(false);

        isInstantiatingPlayerCars = false;
    }

    public void SetVisibleCarList(bool isVisible)
    {
        foreach (var go in _playerCarsList)
        {
            SetVisibleCar(go, isVisible);
        }
    }

    /// <summary>
    /// Hiding turns every child off. Showing with withoutFX turns on only the children named
    /// carrenderer or caroutlinerenderer (case-insensitive) and leaves the rest off. The root
    /// MeshRenderer, if any, follows isVisible.
    /// </summary>
    public void SetVisibleCar(GameObject car, bool isVisible, bool withoutFX = true)
    {
        var Allow = new List<string>() {"carrenderer", "caroutlinerenderer"};  // need for disable fx system
        foreach (Transform child in car.transform)
        {
            var value = isVisible;
            if (isVisible && withoutFX)
            {
                value = Allow.Contains(child.name.ToLower());
            }
            child.gameObject.SetActive(value);
        }
        var meshRenderer = car.GetComponent<MeshRenderer>();
        if (meshRenderer)
        {
            meshRenderer.enabled = isVisible;
        }
    }

    /// <summary>
    /// Returns a fresh gameplay instance of the prefab with that name, placed at the centre lane's
    /// offset and turned 180° about Y. Returns null when no name matches.
    /// </summary>
    public PlayerCar CreateCar(string name)
    {
        foreach (var playerCar in _playerCarsPrefabsList)
        {
            if(playerCar.name == name)
            {
                var result = Instantiate(playerCar);

                result.transform.position = new Vector3(Road.instance.GetLaneOffset(Road.LaneInCenter), 0, 0);
                result.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                return result;
            }
        }
        return null;
    }

    public string GetTitle(string name)
    {
        foreach (var playerCar in _playerCarsPrefabsList)
        {
            if (playerCar.name == name)
            {
                return playerCar.Title;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// DestroyImmediate removes these components at once, inside Awake, so the display copies carry
    /// no animation, control or physics behaviour.
    /// </summary>
    private void Deactivate(GameObject go)
    {
        DestroyImmediate(go.GetComponent<Animator>());
        DestroyImmediate(go.GetComponent<PlayerCar>());
        DestroyImmediate(go.GetComponent<CarController>());
        DestroyImmediate(go.GetComponent<BoxCollider>());
        DestroyImmediate(go.GetComponent<Rigidbody>());

        SetLayerRecursively(go, LayerMask.NameToLayer("SecondCamera"));
        go.transform.parent = transform;
    }

    /// <summary>
    /// Walks the whole hierarchy depth-first, so every descendant ends up on the same layer.
    /// </summary>
    private void SetLayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }
}
