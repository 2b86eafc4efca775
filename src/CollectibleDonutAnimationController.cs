/*
 * On pickup, moves the donut under the player camera and flies it to the donut widget in
 * camera-local space, remembering its first parent. When the flight ends it restores that parent,
 * resets the animation and returns the collectible to the pool.
 */
using UnityEngine;

public class CollectibleDonutAnimationController : MonoBehaviour {
    [SerializeField] DonutAnimation anim;
    [SerializeField] Collectible collectibleDonuts;

    Transform cachedParent;

    void Awake() {
        collectibleDonuts.OnCollect += CollectibleDonuts_OnCollect;
        anim.OnFinish += Anim_OnFinish;
    }

    void Anim_OnFinish() {
        if (cachedParent != null) {
            transform.parent = cachedParent;
        }
        anim.ResetAnimation();
        // Set after ResetAnimation, which makes the body non-kinematic, so the pooled donut stays
        // kinematic.
        anim.cachedRigidbody.isKinematic = true;
        GameObjectPool.Destroy<Collectible>(collectibleDonuts);
    }

    void CollectibleDonuts_OnCollect() {
        var mycamera = GamePlay.playerCamera.attachedCamera;

        if (cachedParent == null) {
            cachedParent = transform.parent;
        }
        transform.parent = mycamera.transform;
        anim.MoveToWidget(mycamera, false, true);
    }        
}
