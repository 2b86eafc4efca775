/*
 * Handles a big donut's trigger hits. A player car that is invulnerable or dead switches the donut
 * from scripted bouncing to rigidbody settings, and any other hit object exposing
 * IBigDonutCollisionEventReciver is notified. OnDisable restores the rigidbody, collider and
 * rotation to the bouncing setup so a pooled donut can be reused.
 */
using UnityEngine;

public class BigDonutController : MonoBehaviour
{
    private BigDonutAnimationController _bigDonutAnimationController;

    private Rigidbody _cachedRigidBody;

    private Collider _cachedCollider;

    private Quaternion _defaultRotation;

    private void Awake()
    {
        _cachedCollider = GetComponent<Collider>();
        _bigDonutAnimationController = GetComponent<BigDonutAnimationController>();
        _cachedRigidBody = _cachedCollider.attachedRigidbody;
        // Copies the starting rotation so OnDisable can restore it after physics has turned the
        // donut.
        _defaultRotation = new Quaternion(gameObject.transform.rotation.x, gameObject.transform.rotation.y, gameObject.transform.rotation.z, gameObject.transform.rotation.w);
    }

    private void OnTriggerEnter(Collider collider)
    {
        PlayerCar playerCar = collider.gameObject.GetComponent<PlayerCar>();
        if(playerCar != null)
        {
            _bigDonutAnimationController.ShakeCameraWithPlayerCollision();

            Vector3 baseVelocity = collider.attachedRigidbody.velocity;
            if (playerCar.IsInvulnerable)
            {
                OnCollisionWithInvulnerablePlayer(baseVelocity);
                return;
            }

            if(playerCar.IsDead)
            {
                OnCollisionWithDeadPlayer(baseVelocity, collider);
                return;
            }
        }

        // A living, vulnerable player car falls through to here, as does any non-player collider.
        IBigDonutCollisionEventReciver bigDOnutColliosionReciver = collider.gameObject.GetComponent<IBigDonutCollisionEventReciver>();
        if (bigDOnutColliosionReciver != null)
        {
            bigDOnutColliosionReciver.OnBigDonutCollisionEnter();
        }
    }

    private void OnCollisionWithInvulnerablePlayer(Vector3 baseVelocity)
    {
        SoundManager.instance.PlaySfx2D(SoundEffect.BigDonutHitTheInvulnerablePlayer);
        ActivatePhysic(false);
        // Knocks the donut back and up; for example, a car velocity of (0, 0, 20) gives (0, 18,
        // -4).
        _cachedRigidBody.velocity = -baseVelocity * 0.2f + Vector3.up * baseVelocity.magnitude * 0.9f;
    }

    private void OnCollisionWithDeadPlayer(Vector3 baseVelocity, Collider collider)
    {
        SoundManager.instance.PlaySfx2D(SoundEffect.BigDonutHitTheDeadPlayerCar);
        // With isKinematic true the body is not moved by gravity or forces; only the collider
        // stops being a trigger.
        ActivatePhysic(true);
    }

    private void ActivatePhysic(bool isKinematic)
    {
        // Disabling the animation controller stops its FixedUpdate from overriding the rigidbody's
        // position.
        _bigDonutAnimationController.enabled = false;
        _cachedRigidBody.useGravity = true;
        _cachedRigidBody.isKinematic = isKinematic;
        _cachedCollider.isTrigger = false;
    }

    private void OnDisable()
    {
        _cachedRigidBody.useGravity = false;
        _cachedRigidBody.isKinematic = true;
        _cachedCollider.isTrigger = true;
        _cachedRigidBody.velocity = Vector3.zero;
        gameObject.transform.rotation = new Quaternion(_defaultRotation.x, _defaultRotation.y, _defaultRotation.z, _defaultRotation.w);
    }
}
