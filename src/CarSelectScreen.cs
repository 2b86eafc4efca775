/*
 * Shows a sideways carousel of 3D car models and two extra store items (random car and restore
 * purchases), where the player can select an unlocked car or buy a locked one. OnEnable builds the
 * models and adds one empty placeholder widget per entry to the grid, so that the scroll view
 * centers on entries, then jumps to the entry chosen by GetCarToSelect. Each LateUpdate turns the
 * scroll view's x position into a fractional index. It lays out the models within two slots of
 * that index, parks the rest far away, and refreshes the buttons, labels and stat bars for the
 * centered entry. Buying goes through the loading screen and CarStore.Purchase; on success the
 * list stays hidden until the popup collider is clicked. The static carToSelect is read on enable
 * and rewritten every frame, so the screen reopens on the last entry viewed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CarSelectScreen : IScreen
{
	/// <summary>
	/// Name of the entry to center when the screen is enabled; LateUpdate overwrites it each frame
	/// with the centered item's name.
	/// </summary>
	public static string carToSelect;

	/// <summary>
	/// Both curves are sampled at half the slot distance from the centered entry, so the visible
	/// window of -2..+2 slots maps to -1..1; _deltaX gives the x offset from the camera pivot and
	/// _scale the uniform scale.
	/// </summary>
	[SerializeField] AnimationCurve _deltaX = new AnimationCurve();
	[SerializeField] AnimationCurve _scale = new AnimationCurve();
	[SerializeField] float  _sizeY = 7f;
	/// <summary>
	/// Applied through CarRenderer.colorTint to every visible model whose name the profile reports
	/// as locked.
	/// </summary>
	[SerializeField] Color	_lockedCarsTint = new Color(0, 1, 1);

	[SerializeField] UILabel			_carNameTxt;
	[SerializeField] UILabel			_currentCarIndexTxt;
	[SerializeField] UIButton			_selectCarButton;
	[SerializeField] UIButton			_buyCarButton;
	[SerializeField] UIButton			_carButton;
	[SerializeField] UILabel			_buyCarPriceTxt;

	[SerializeField] UIScrollView		_carListScrollView;
	[SerializeField] UIGrid				_carListGrid;
	[SerializeField] AnimatedColor		_carListFadeNode;

	[Header("Buy Car")]
	[SerializeField] Animator buyCarAnimator;
	[SerializeField] GameObject colliderPopUp;
	[SerializeField] GameObject carListDrag;
	
	[Header ("Indicators")]
	[SerializeField] GameObject _indicatorsRoot;
	[SerializeField] GameObject _speedIndicatorRoot;
	[SerializeField] GameObject _hpIndicatorRoot;
	[SerializeField] GameObject _agilityIndicatorRoot;
	[SerializeField] GameObject _rarityIndicatorRoot;

	[Header ("About Car")]
	[SerializeField] UILabel defaultAboutLabel;
	/// <summary>
	/// Captured from the label in Awake and shown when a locked car has no Comment of its own.
	/// </summary>
	string defaultCommentText;

	[SerializeField] UnityEngine.Vector2 _vectr;

	[Header ("Loading")]
	[SerializeField] CarSelectLoading loadingScreen;

	private CarCameraUI				_carCameraUI;

	private bool					_inited = false;
	/// <summary>
	/// Centered index from the previous frame, or from SelectCar (-1 if no match); a change
	/// triggers the scroll sound and the price refresh.
	/// </summary>
	private int						_lastCarIndex = 0;

	private GameObject				currentSelectionObject;
	private Indicator				speedIndicator;
	private Indicator				hpIndicator;
	private Indicator				agilityIndicator;
	private Indicator				rarityIndicator;

	/// <summary>
	/// World position used to move models out of view instead of deactivating them.
	/// </summary>
	private static readonly Vector3	_hidePosition = new Vector3(0, 10000, 0);
	private static readonly Color	_normalColor  = new Color(1, 1, 1, 1);

	[Space (10f)]
	[SerializeField] UIButton		saleBtn;
	[SerializeField] UIButton		restorePurchasesBtn;
	[SerializeField] UIButton		randomCarBtn;
	[Header("3D icons")]
	[SerializeField] Store3DItem	randomCarItemPrefab;
	[SerializeField] Store3DItem	restorePurchasesItemPrefab;

	/// <summary>
	/// Created once in Awake and added to the car list on every enable, so both appear as carousel
	/// entries beside the cars.
	/// </summary>
	private Store3DItem				randomCarItemInstance;
	private Store3DItem				restorePurchasesItemInstance;
	private string					randomCarItemName;
	private string					restorePurchasesItemName;

	/// <summary>
	/// Stats are looked up by the model's name; a null car or missing values set all four bars to
	/// zero.
	/// </summary>
	private void ValidateIndicators(GameObject car, bool immediate)
	{
		PlayerCar.IndicatorValues indicator = null;
		if (car != null)
		{
			indicator = SingletonMonoBehaviour<PlayerCarLibrary>.instance.GetIndicatorValues(car.name);
		}
		speedIndicator.SetValue(indicator != null ? indicator.speed : 0, immediate);
		hpIndicator.SetValue(indicator != null ? indicator.vitality : 0, immediate);
		agilityIndicator.SetValue(indicator != null ? indicator.agility : 0, immediate);
		rarityIndicator.SetValue(indicator != null ? indicator.rarity : 0, immediate);
	}

	private void ActivateIndicator(bool activate)
	{
		_indicatorsRoot.SetActive(activate);
	}
	
	/// <summary>
	/// Wires the buttons, makes the popup collider close on click and on any press event, and
	/// builds the stat bars from their child objects. Hiding the loading screen is tied to the end
	/// of a restore, whether or not it succeeded.
	/// </summary>
	void Awake ()
	{
		defaultCommentText = defaultAboutLabel.text;

		_selectCarButton.onClick.Add	(new EventDelegate(OnSelectCarButtonClick));
		_buyCarButton.onClick.Add		(new EventDelegate(OnBuyCarClick));
		restorePurchasesBtn.onClick.Add	(new EventDelegate(OnRestorePurchasesClick));
		randomCarBtn.onClick.Add		(new EventDelegate(OnRandomCarClick));
		saleBtn.onClick.Add				(new EventDelegate(OnSaleClick));

		UIEventListener.Get(colliderPopUp).onClick += onColliderPopUpClick;
		UIEventListener.Get(colliderPopUp).onPress += (GameObject go, bool state) => { onColliderPopUpClick(go); };
		colliderPopUp.SetActive(false);

		speedIndicator		= new Indicator(_speedIndicatorRoot);
		hpIndicator			= new Indicator(_hpIndicatorRoot);
		agilityIndicator	= new Indicator(_agilityIndicatorRoot);
		rarityIndicator		= new Indicator(_rarityIndicatorRoot);

		randomCarItemInstance		= UnityEngine.Object.Instantiate<Store3DItem>(randomCarItemPrefab).GetComponent<RandomCarItem>();
		restorePurchasesItemInstance= UnityEngine.Object.Instantiate<Store3DItem>(restorePurchasesItemPrefab).GetComponent<RestorePurchaseItem>();
		randomCarItemName			= randomCarItemPrefab.name;
		restorePurchasesItemName	= restorePurchasesItemPrefab.name;

		Soomla.Store.StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
	}

	private void OnSaleClick()
	{
		SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<OfferCarPackScreen>();
		SingletonMonoBehaviour<ScreenController>.instance.SkipAnimations(this);
	}
	
	private void OnRandomCarClick()
	{
		randomCarItemInstance.OnClickItem();
	}
	
	void OnRestoreTransactionsFinished(bool success)
	{
		loadingScreen.Hide(null);
	}
	
	private void OnRestorePurchasesClick()
	{
		// The loading screen runs the restore as its callback; OnRestoreTransactionsFinished hides
		// it again.
		loadingScreen.Show(InAppStore.RestorePurchases);
	}
	
	/// <summary>
	/// Unity calls OnEnable before Start, while _carCameraUI is still null, so OnEnable returns
	/// early until Start has fetched it, set _inited and called OnEnable itself.
	/// </summary>
	void Start ()
	{
		_carCameraUI = CarCameraUIHolder.Get(CarCameraUI.ScreenType.CarSelectedScreen);
		
		_inited = true;
		OnEnable();
	}
	
	void OnEnable ()
	{
		if (_inited == false) 
		{
			return;
		}

		carListDrag.SetActive(true);

		_carCameraUI.Enable();

		_carCameraUI.carList.AddItemToInstantiatedList(randomCarItemInstance.gameObject);
		_carCameraUI.carList.AddItemToInstantiatedList(restorePurchasesItemInstance.gameObject);

		_carCameraUI.carList.InstantiateAllCars();

		var parent = _carListGrid.transform;

		// move cars to the first scene (right near 0 0 - point)
		for (int i = 0; i < _carCameraUI.carList.instantiatedListCount; i++) 
		{
			GameObject car = _carCameraUI.carList.GetCarFromInstantiatedList(i);

			// Initial spacing of one cell width per entry; LateUpdate takes over positioning from
			// the next frame.
			car.transform.localPosition = new Vector3(i * _carListGrid.cellWidth, 0, -20);

			// adding an empty node for the drag-n-drop function to detect active car
			var carPlace		= new GameObject(string.Format("CarPlace{0,2:00}", i), typeof(UIWidget));
			carPlace.layer		= LayerMask.NameToLayer("NGUI");
			carPlace.transform.parent = parent;
		}

		String carName = GetCarToSelect();
		GameObject selectedCar = SelectCar(carName);

		ValidateIndicators(selectedCar, true);
	}

	/// <summary>
	/// Priority: a non-empty carToSelect, then the random-car item if the profile uses a random
	/// car, then the profile's SelectedCar.
	/// </summary>
	private string GetCarToSelect()
	{
		string result = null; 

		result = string.Empty;
		if (carToSelect != null)
		{
			result = carToSelect;
		}

		if (String.IsNullOrEmpty(result) && SingletonMonoBehaviour<PlayerProfile>.instance.useRandomCar)
			result = randomCarItemInstance.name;

		if (String.IsNullOrEmpty(result))
			result = SingletonMonoBehaviour<PlayerProfile>.instance.SelectedCar;

		return result;
	}

	/// <summary>
	/// Matches entry names with "(Clone)" removed and scrolls that entry to the center; for index 3
	/// and cellWidth 200 the scroll x becomes -600. With no match the index stays -1, the scroll x
	/// becomes +cellWidth, and the method returns null, so the stat bars show zero.
	/// </summary>
	private GameObject SelectCar(string carName)
	{
		GameObject result = null;
		// set up list for player's car
		int currIndex = -1;
		for (int i = 0; i < _carCameraUI.carList.instantiatedListCount; i++)
		{
			GameObject car = _carCameraUI.carList.GetCarFromInstantiatedList(i);
			string currCarName = car.name.Replace("(Clone)", string.Empty);
			if (currCarName == carName)
			{
				currIndex = i;
				result = car;
				break;
			}
		}

		_carListScrollView.transform.localPosition = new Vector3(-currIndex * _carListGrid.cellWidth, 0, 0);

		_carListGrid.Reposition();
		// Lets NGUI snap the scroll view onto the nearest placeholder after the grid has been laid
		// out.
		_carListGrid.GetComponent<UICenterOnChild>().Recenter();
		
		_lastCarIndex = currIndex;

		return result;
	}
	
	void OnDisable ()
	{
		// _carCameraUI is only set once Start has run, so it can still be null here.
		if (_carCameraUI)
		{
			_carCameraUI.Disable();
		}

		GameObjectUtils.DestroyAllChildren(_carListGrid.transform, false);
	}
	
	/// <summary>
	/// Runs after the frame's Update calls, so it reads the scroll position as it stands after this
	/// frame's dragging.
	/// </summary>
	void LateUpdate ()
	{
		int count								= _carCameraUI.carList.instantiatedListCount;
		float index								= CurrentSelectionIndex();
		// Window of entries within two slots of the center; with index 3.4 and 10 entries, bottom
		// = round(1.4) = 1 and top = round(5.4) = 5.
		int bottomIndex							= Mathf.Clamp(Mathf.RoundToInt(index - 2), 0, count - 1);
		int topIndex							= Mathf.Clamp(Mathf.RoundToInt(index + 2), 0, count - 1);

		// The fade node's alpha maps to 0..25, with alpha 1 giving 0. At alpha 0.6 the curtain is
		// 10: models rise 10 units and their x spread is multiplied by 0.25 * 10 + 1 = 3.5.
		float curtain							= (1.0f - _carListFadeNode.color.a) * 25f;

		for (int i = bottomIndex; i <= topIndex; i++)
		{
		    // Entry 5 with index 3.4 gives (5 - 3.4) / 2 = 0.8.
		    float val							= (i - index) / 2f;
			float deltaX						= _deltaX.Evaluate(val);
			float scale							= _scale.Evaluate(val);

			GameObject currentCar				= _carCameraUI.carList.GetCarFromInstantiatedList(i);
			currentCar.transform.localPosition	= _carCameraUI.pivot.localPosition + new Vector3(deltaX * (0.25f * curtain + 1.0f), curtain, 0);
		

			currentCar.transform.localScale		= new Vector3(scale, scale, scale);

			CarRenderer carRenderer = currentCar.GetComponentInChildren<CarRenderer>();
			if (carRenderer != null)
			{
				if (SingletonMonoBehaviour<PlayerProfile>.instance.IsCarLocked(currentCar.name)) {
					carRenderer.colorTint = _lockedCarsTint;
				} else {
					carRenderer.colorTint = _normalColor;
				}
			}
		}

		// Entries outside the window are moved in world space, not local space, to the hide
		// position.
		for (int i = 0; i < count; i++)
		{
			if (i >= bottomIndex && i <= topIndex) 
				continue;
			
			GameObject currentCar = _carCameraUI.carList.GetCarFromInstantiatedList(i);
			currentCar.transform.position = _hidePosition;
		}
		
		// The rounded, clamped index picks the single entry that drives every label and button
		// below.
		int currentCenterIndex					= Mathf.Clamp(Mathf.RoundToInt(CurrentSelectionIndex()), 0, count - 1);
		currentSelectionObject					= _carCameraUI.carList.GetCarFromInstantiatedList(currentCenterIndex);
		Store3DItem store3Ditem					= ExtractStoreItemFromObject(currentSelectionObject);
		carToSelect								= store3Ditem.name;
		bool isCar								= store3Ditem is PlayerCar;
		bool locked								= SingletonMonoBehaviour<PlayerProfile>.instance.IsCarLocked(store3Ditem.name);
		// Select is offered only for unlocked entries. Buy and sale need a locked entry that is a
		// PlayerCar and can be bought in the store, so the two extra items never show them.
		_selectCarButton.gameObject.SetActive	(!locked);

		bool canBuyThisCar						= 	isCar &&
													locked &&
													store3Ditem.canBuyInStore;
		_buyCarButton.gameObject.SetActive		(canBuyThisCar);
		saleBtn.gameObject.SetActive			(canBuyThisCar);

		// Handlers are rebuilt each frame, so tapping the car itself selects it, buys it, or does
		// nothing, to match the buttons.
		_carButton.onClick.Clear				();
		if (locked == false)
		{
			_carButton.onClick.Add				(new EventDelegate(OnSelectCarButtonClick));
		}
		else if (canBuyThisCar)
		{
			_carButton.onClick.Add				(new EventDelegate(OnBuyCarClick));
		}

		_carNameTxt.text						= store3Ditem.Title;

		// Shows unlocked count over library size, such as "5/12".
		_currentCarIndexTxt.text				= String.Format("{0}/{1}", SingletonMonoBehaviour<PlayerProfile>.instance.UnlockedCarCount, SingletonMonoBehaviour<PlayerCarLibrary>.instance.Cars.Count);

		UpdateLabelAboutCar(store3Ditem.name);

		// The scroll sound and the price label only update on the frame the centered entry
		// changes; the price is empty for non-cars and cars the store cannot sell.
		if (currentCenterIndex != _lastCarIndex && SingletonMonoBehaviour<SoundManager>.instance)
		{
			List<PlayerCar> carPrefabs					= SingletonMonoBehaviour<PlayerCarLibrary>.instance.CarsPrefabs;
			SingletonMonoBehaviour<SoundManager>.instance.PlaySfx2D(SoundEffect.MenuCarScroll);

			_buyCarPriceTxt.text						= (isCar && store3Ditem.canBuyInStore ? CarStore.GetCarPrice(carPrefabs.Find((PlayerCar a) => a.name == store3Ditem.name)) : string.Empty);
		}

		_lastCarIndex									= currentCenterIndex;

		// validate indicator
		var showRestorePurchasesItem					= currentSelectionObject == restorePurchasesItemInstance.gameObject;
		var showRandomCarItem							= currentSelectionObject == randomCarItemInstance.gameObject;

		restorePurchasesBtn.gameObject.SetActive		(showRestorePurchasesItem);
		randomCarBtn.gameObject.SetActive				(showRandomCarItem);

		if (showRestorePurchasesItem || showRandomCarItem)
		{
			ActivateIndicator(false);
		}
		else
		{
			ActivateIndicator(true);
			ValidateIndicators(currentSelectionObject, false);
		}
	}
	
	/// <summary>
	/// Uses the object's own Store3DItem if it has one, otherwise the library prefab with exactly
	/// the same name; returns null if neither exists.
	/// </summary>
	private Store3DItem ExtractStoreItemFromObject(GameObject go)
	{
		Store3DItem store3Ditem = go.GetComponent<Store3DItem>();
		if (store3Ditem == null)
		{
			string goName = go.name;
			for (int i = 0; i < SingletonMonoBehaviour<PlayerCarLibrary>.instance.CarsPrefabs.Count; i++)
			{
				PlayerCar playerCar = SingletonMonoBehaviour<PlayerCarLibrary>.instance.CarsPrefabs[i];
				if (playerCar.name == goName)
				{
					store3Ditem = playerCar;
					break;
				}
			}
		}
		return store3Ditem;
	}
	
	/// <summary>
	/// Fractional index: a scroll x of -700 with cellWidth 200 gives 3.5, halfway between entries 3
	/// and 4.
	/// </summary>
	private float CurrentSelectionIndex ()
	{
		return -_carListScrollView.transform.localPosition.x / _carListGrid.cellWidth;
	}
	
	/// <summary>
	/// Turns off the random car, writes the selection only if it differs, restarts gameplay and
	/// returns to MainScreen.
	/// </summary>
	private void OnSelectCarButtonClick ()
	{
		SingletonMonoBehaviour<PlayerProfile>.instance.UseRandomCar(false);

		SingletonMonoBehaviour<ScreenController>.instance.EnableBackButtonInput(true);
		if (SingletonMonoBehaviour<PlayerProfile>.instance.SelectedCar != currentSelectionObject.name)
		{
			SingletonMonoBehaviour<PlayerProfile>.instance.SelectCar(currentSelectionObject.name);
		}
		SingletonMonoBehaviour<GamePlay>.instance.Restart();
		SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<MainScreen>();

	    StatisticsManager.LogEvent(StatisticsAction.SelectCar, StatisticsCategory.UserAction, currentSelectionObject.name, 0);
	}
	
	/// <summary>
	/// Back input, the car list and general input are turned off first. The purchase starts only
	/// inside the loading screen's callback, and OnPurcaseResult turns input back on.
	/// </summary>
	private void OnBuyCarClick ()
	{
		SingletonMonoBehaviour<PlayerProfile>.instance.UseRandomCar(false);
		SingletonMonoBehaviour<ScreenController>.instance.EnableBackButtonInput(false);
		SingletonMonoBehaviour<PlayerCarLibrary>.instance.SetVisibleCarList(false);

		input.inputAccept = false;

		loadingScreen.Show(() =>
		{
			CarStore.Purchase(currentSelectionObject.name, OnPurcaseResult);
		});
	}

	/// <summary>
	/// On success only the bought car is shown and the buy animation and popup collider take over,
	/// with dragging off until the popup is clicked. On failure back input and the list come back
	/// at once. The loading screen is hidden in both cases.
	/// </summary>
	private void OnPurcaseResult(bool success)
	{
		input.inputAccept = true;
		if (success)
		{
			StatisticsManager.LogEvent(StatisticsAction.BuyCar, StatisticsCategory.Payment, currentSelectionObject.name, 0);
			SocialFacebook.AppEvent("BuyCar_" + currentSelectionObject.name);
			SingletonMonoBehaviour<PlayerCarLibrary>.instance.SetVisibleCarList(false);
			SingletonMonoBehaviour<PlayerCarLibrary>.instance.SetVisibleCar(currentSelectionObject, true, true);
			buyCarAnimator.SetBool("buy", true);
			colliderPopUp.SetActive(true);
			carListDrag.SetActive(false);
		}
		else
		{
			SingletonMonoBehaviour<ScreenController>.instance.EnableBackButtonInput(true);
			SingletonMonoBehaviour<PlayerCarLibrary>.instance.SetVisibleCarList(true);
		}
		loadingScreen.Hide(null);
	}

	/// <summary>
	/// Ends the buy animation and hides the popup; the coroutine brings back the list, back input
	/// and dragging.
	/// </summary>
	private void onColliderPopUpClick(GameObject go)
	{
		StartCoroutine(SetVisibleCarNumerator());
		buyCarAnimator.SetBool					("buy", false);
		colliderPopUp.SetActive					(false);
	}
	private IEnumerator SetVisibleCarNumerator()
	{
		// WaitForSeconds uses scaled time, so the 0.3 s delay follows Time.timeScale.
		yield return new WaitForSeconds(0.3f);
		SingletonMonoBehaviour<PlayerCarLibrary>.instance.SetVisibleCarList(true);
		SingletonMonoBehaviour<ScreenController>.instance.EnableBackButtonInput(true);

		carListDrag.SetActive					(true);
	}

	/// <summary>
	/// The label shows only for locked entries that are not one of the two extra items. Its text is
	/// the car's Comment, or the default text when no prefab matches or the Comment is empty.
	/// </summary>
	private void UpdateLabelAboutCar(string carName)
	{
		bool isRestorePurchase					= (carName == restorePurchasesItemName);
		bool isRandomCar						= (carName == randomCarItemName);
		bool showLabel							= (!isRestorePurchase &&
													!isRandomCar &&
													SingletonMonoBehaviour<PlayerProfile>.instance.IsCarLocked(carName));

		defaultAboutLabel.gameObject.SetActive	(showLabel);
		if (showLabel)
		{
			PlayerCar playerCar					= SingletonMonoBehaviour<PlayerCarLibrary>.instance.CarsPrefabs.Find((PlayerCar a) => a.name == carName);

			defaultAboutLabel.text				= (playerCar && string.IsNullOrEmpty(playerCar.Comment) == false ? playerCar.Comment : defaultCommentText);
		}
	}

	/// <summary>
	/// A segmented bar of up to MaxValue child objects named "1" to "9"; the child named n fills
	/// slot n - 1 and children with other names are ignored. Empty slots are logged as errors, and
	/// the bar starts at zero.
	/// </summary>
	private class Indicator
	{
		public const int MaxValue = 9;
		private int _value;
		private GameObject[] _items = new GameObject[MaxValue];

		public Indicator(GameObject root)
		{
			foreach (Transform tr in root.transform)
			{
				int index = -1;
				if (int.TryParse(tr.name, out index))
				{
					if (index > MaxValue)
					{
						Debug.LogWarning("Items limit for indicator exceeded: " + root.name);
					}
					else
					{
						_items[index - 1] = tr.gameObject;
					}
				}
			}
			for (int i = 0; i < _items.Length; i++)
			{
				if (_items[i] == null)
				{
					Debug.LogError("Missing indicator item with index: " + i + ", (" + root.name + ")");
				}
			}
			SetValue(0, true);
		}

		public void Update()
		{

		}

		/// <summary>
		/// Values outside 0..9 are logged and leave the bar as it was; a value of 4 turns on the
		/// children "1" to "4" and turns off the rest.
		/// </summary>
		public void SetValue(int val, bool immediateUpdate = false)
		{
			if (val < 0 || val > MaxValue)
			{
				Debug.LogError("Argument out of range: " + val + " [0; " + MaxValue);
			}
			else
			{
				_value = val;
				for (int i = 0; i < MaxValue; i++)
				{
					_items[i].SetActive(i < val);
				}
			}
		}
	}

	[Serializable]
	public class LabelCarData {
		public string carName;
		public UILabel label;
	}
}
