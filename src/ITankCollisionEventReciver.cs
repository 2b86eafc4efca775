/*
 * Receiver of tank collisions, given Unity's Collision and the tank's Rigidbody.
 */
using UnityEngine;

public interface ITankCollisionEventReciver
{
    void OnTankCollisionEnter(Collision collision, Rigidbody tankRigidBody);
}
