/*
 * Turns input on or off for UI objects without deactivating them. Each BoxCollider's center is
 * shifted 100000 units up or down on y, and enableInput is set on every UIInputEnable. An instance
 * collects its children once, including inactive ones, and applies inputAccept on Start and each
 * time the property is set. The static helpers do the same for any object, and read back whether
 * input is currently on.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenInput : MonoBehaviour {
	/// <summary>
	/// Half of this, 50000 on y, is the threshold that decides whether a collider counts as off.
	/// </summary>
	private static Vector3 offset = new Vector3(0f, 100000f, 0f);

	private List<BoxCollider> _colliders;
	public List<BoxCollider> colliders {
		get { 
			if (_colliders == null) {
				// Collected on first access only, so children added later are not included.
				_colliders = new List<BoxCollider>(GetComponentsInChildren<BoxCollider>(true));
			}
			return _colliders; 
		}
	}

	private List<UIInputEnable> _uiInputAnbleList;
	public List<UIInputEnable> uiInputEnableList {
		get { 
			if (_uiInputAnbleList == null) {
				_uiInputAnbleList = new List<UIInputEnable>(GetComponentsInChildren<UIInputEnable>(true));
			}
			return _uiInputAnbleList; 
		}
	}

	private bool _inputAccept = true;
    public bool inputAccept {
		get { return _inputAccept; }
		set { 
			_inputAccept = value;
			UpdateInput();
		}
	}

    #region Unity lifecycle
    void Start() {
		UpdateInput();
	}
    #endregion

	public void UpdateInput() {
		foreach (var c in colliders) {
			SetColliderInput(c, _inputAccept);
		}
		foreach (var s in uiInputEnableList) {
			s.enableInput = _inputAccept;
		}
	}

	public static void SetColliderInput(BoxCollider collider, bool state) {
		if (collider == null) {
			return;
		}
		// The threshold makes repeated calls stable. For example, disabling a collider with center
		// y 0 moves it to 100000, a second disable leaves it there instead of moving it to 200000,
		// and enabling brings it back to 0.
		var hff = offset / 2;
		if (state && collider.center.y > hff.y) {
			collider.center -= offset;
		} else if (!state && collider.center.y < hff.y) {
			collider.center += offset;
		}
	}

	public static bool GetColliderInput(BoxCollider collider) {
		var hff = offset / 2;
		// A center at or above 50000 on y counts as input off.
		return collider.center.y < hff.y;
	}

	public static bool CheckColliderInput(BoxCollider collider) {
		return collider != null && collider.enabled && GetColliderInput(collider);
	}

	public static void SetInput(GameObject target, bool state) {
		foreach (var c in target.GetComponentsInChildren<BoxCollider>(true)) {
			SetColliderInput(c, state);
		}
		foreach (var u  in target.GetComponentsInChildren<UIInputEnable>(true)) {
			u.enableInput = state;
		}
	}

	public static void SetButtonInput(UIButton button, bool state) {
		SetColliderInput(button.GetComponent<BoxCollider>(), state);
		var ss = button.GetComponents<UIInputEnable>();
		if (ss != null && ss.Length > 0) {
			foreach (var s in ss) {
				s.enableInput = state;
			}
		}
	}

	public static bool GetInput(GameObject target) {
		// Every check must pass. An active object with none of these components counts as
		// accepting input.
		if (!target.activeSelf || !target.activeInHierarchy) {
			return false;
		}

		var bc = target.GetComponent<BoxCollider>();
		if (bc != null && !CheckColliderInput(bc)) {
			return false;
		}
		var uiButton = target.GetComponent<UIButton>();
		if (uiButton && !uiButton.isActiveAndEnabled) {
			return false;
		}
		var ss = target.GetComponents<UIInputEnable>();
		if (ss != null && ss.Length > 0) {
			foreach (var s in ss) {
				if (!s.enableInput) {
					return false;
				}
			}
		}

		return true;
	}
}
