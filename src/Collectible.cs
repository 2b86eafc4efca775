/*
 * A pickup with a type, an amount kept in an obscured int, and an optional animator and sound.
 * PlaceOnGround puts it at ground height, re-enables its collider and rebinds its animator so a
 * pooled instance can be reused. NotifyCollect raises OnCollect, then disables the collider and
 * plays the catch trigger and sound.
 */
using UnityEngine;

public class Collectible : MonoBehaviour {
    [SerializeField] CollectibleType _type;
    [SerializeField] Animator _animator = null;
    [SerializeField] CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _amount = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt(1);
	[SerializeField] SoundEffect _sound = SoundEffect.None;
	
    /// <summary>
    /// Ground height; set to 0 in Awake.
    /// </summary>
    float y;
    Collider _collider;

	public event System.Action OnCollect;

    public CollectibleType type {
        get {
            return _type;
        }
    }

    public int amount {
        get {
            return _amount;
        }
    }

    void Awake() {
        y = 0;
        _collider = GetComponent<Collider>();
    }

    public void PlaceOnGround(float x, float z) {
        transform.position = new Vector3(x, y, z);
        if (_collider) {
            _collider.enabled = true;
        }
        if (_animator) {
            _animator.Rebind();
        }
    }

    public void NotifyCollect() {
        if (OnCollect != null) {
            OnCollect();
        }

        if (_collider) {
            _collider.enabled = false;
        }
        if (_animator) {
            _animator.SetTrigger("catch");
        }

		if(_sound != SoundEffect.None){
			SoundManager.instance.PlaySfx2D(_sound, false);
		}
    }
}
