using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A second camera that shows the library's preview cars at its pivot: the car store's carousel, or
/// one car rendered into a texture for a screen. Its camera is on only between Enable and Disable.
/// </summary>
public class CarCameraUI : MonoBehaviour
{
    public enum ScreenType
    {
        CarSelectedScreen,
        NewAvailableCar,
        SlotMachine
    }

    [SerializeField] private ScreenType _screenType;
    [SerializeField] private Camera _camera;
    [SerializeField] private Transform _pivot;

    private CarList _carList;
    private RenderTexture _texture;

    public ScreenType screenType { get { return _screenType; } }
    public Transform pivot { get { return _pivot; } }
    public CarList carList { get { return _carList; } }

    private void Awake()
    {
        _carList = new CarList(this);
        _camera.enabled = false;
        CarCameraUIHolder.Register(this);
    }

    private void OnDestroy()
    {
        CarCameraUIHolder.Unregister(this);
    }

    public void Enable()
    {
        _camera.enabled = true;
        _carList.SetVisible(true);
    }

    /// <summary>
    /// Also hides and forgets the carousel's entries; the store screen adds them again when it
    /// opens.
    /// </summary>
    public void Disable()
    {
        _camera.enabled = false;
        _carList.Clear();
    }

    /// <summary>
    /// Renders at once, with only that car shown at the pivot, into a new texture named after the
    /// car; the texture made by the previous call is released.
    /// </summary>
    public Texture RenderCarToTexture(string carName, int width, int height)
    {
        if (_texture != null)
        {
            Destroy(_texture);
        }
        _texture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
        _texture.name = carName;

        PlayerCarLibrary library = PlayerCarLibrary.instance;
        GameObject car = library.Cars.Find(a => a.name == carName);

        _carList.SetVisible(false);
        if (car != null)
        {
            PlaceAtPivot(car.transform);
            library.SetVisibleCar(car, true);
        }

        RenderTexture target = _camera.targetTexture;
        _camera.targetTexture = _texture;
        _camera.Render();
        _camera.targetTexture = target;

        if (car != null)
        {
            library.SetVisibleCar(car, false);
        }
        _carList.SetVisible(true);
        return _texture;
    }

    /// <summary>
    /// Entries share the pivot's parent space, so the store screen can lay them out from
    /// pivot.localPosition.
    /// </summary>
    private void PlaceAtPivot(Transform item)
    {
        item.SetParent(_pivot.parent, false);
        item.localPosition = _pivot.localPosition;
        item.localRotation = _pivot.localRotation;
        item.localScale = _pivot.localScale;
    }

    /// <summary>
    /// The carousel's entries in order: the items the screen adds, then the library's preview cars;
    /// every entry keeps its prefab's name. Each entry is placed at the pivot and shown when added.
    /// </summary>
    public class CarList
    {
        private readonly CarCameraUI _owner;
        private readonly List<GameObject> _items = new List<GameObject>();

        internal CarList(CarCameraUI owner)
        {
            _owner = owner;
        }

        public int instantiatedListCount { get { return _items.Count; } }

        public GameObject GetCarFromInstantiatedList(int index)
        {
            return _items[index];
        }

        /// <summary>
        /// An item already in the list is not added twice.
        /// </summary>
        public void AddItemToInstantiatedList(GameObject item)
        {
            if (item == null || _items.Contains(item))
            {
                return;
            }
            _items.Add(item);
            item.name = item.name.Replace("(Clone)", string.Empty);
            _owner.PlaceAtPivot(item.transform);
            SetVisible(item, true);
        }

        public void InstantiateAllCars()
        {
            foreach (GameObject car in PlayerCarLibrary.instance.Cars)
            {
                AddItemToInstantiatedList(car);
            }
        }

        internal void SetVisible(bool visible)
        {
            foreach (GameObject item in _items)
            {
                SetVisible(item, visible);
            }
        }

        internal void Clear()
        {
            SetVisible(false);
            _items.Clear();
        }

        /// <summary>
        /// Preview cars show only their bodies; other items are switched on or off whole.
        /// </summary>
        private static void SetVisible(GameObject item, bool visible)
        {
            PlayerCarLibrary library = PlayerCarLibrary.instance;
            if (library.Cars.Contains(item))
            {
                library.SetVisibleCar(item, visible);
            }
            else
            {
                item.SetActive(visible);
            }
        }
    }
}
