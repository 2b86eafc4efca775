/*
 * Drives two Animator bools from a collider's input: "onclick" follows the press state reported by
 * UIEventListener, and "toggle" mirrors a UIToggle on the collider's object. Awake finds the
 * animator and collider, registers both handlers, and runs in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatorClick : MonoBehaviour
{
	[SerializeField] private Collider _collider;
	[SerializeField] private Animator _animator;

	private UIToggle _toggle;

	private void Awake()
	{
		if (!_animator)
		{
			_animator = GetComponent<Animator>();
		}

		if (!_collider)
		{
			_collider = GetComponent<Collider>();
		}

		// If the collider is on neither this object nor its children, the search widens to its
		// parents.
		if (!_collider)
		{
			_collider = GetComponentInParent<Collider>();
		}

		if(_collider)
		{
			UIEventListener.Get(_collider.gameObject).onPress += onPressEvent;

			_toggle = _collider.GetComponent<UIToggle>();

			if (_toggle)
			{
			    _toggle.onChange.Add(new EventDelegate(OnChangeToggle));
			}
		}
	}

	void onPressEvent(GameObject go, bool state)
	{
		if (_animator)
		{
			_animator.SetBool("onclick", state);
		}
	}

	/// <summary>
	/// Awake runs before this, so _toggle is already set and the animator starts in the toggle's
	/// current state.
	/// </summary>
	private void OnEnable()
	{
		OnChangeToggle();
	}

	void OnChangeToggle()
	{
		
		if (_toggle && _animator)
		{
			_animator.SetBool("toggle", _toggle.value);
		}
	}
}
