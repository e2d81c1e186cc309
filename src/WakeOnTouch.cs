/*
 * Keeps a kinematic prop frozen until the player touches it, or anything hits it with relative
 * speed above 0.5. It then hands the body to physics with gravity, stops its Animation, Animator
 * and iTween, and releases every rigidbody in linkedKinematics.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody), typeof(Collider))]
public class WakeOnTouch : MonoBehaviour {

    public Rigidbody[] linkedKinematics;

    private void OnCollisionEnter(Collision collision)
    {
        // Once woken the body is no longer kinematic, so the wake-up runs only once.
        if (!rigidbody.isKinematic) {
            return;
        }
        if (collision.gameObject.tag == "Player" || collision.relativeVelocity.magnitude > 0.5f) {
            rigidbody.isKinematic = false;
            rigidbody.useGravity = true;
            if (animation != null) {
                animation.Stop();
            }
            Animator animator = GetComponent<Animator>();
            if (animator) {
                animator.StopPlayback();
                animator.enabled = false;
                // The small explosion nudge is applied only when an Animator is present: force 10
                // at the first contact point, radius 1, upward modifier -0.5.
                rigidbody.AddExplosionForce(10f,
                                            collision.contacts[0].point,
                                            1f,
                                            -0.5f);
            }
            iTween tween = GetComponent<iTween>();
            Destroy(tween);

            foreach (Rigidbody kinematic in linkedKinematics)
            {
                kinematic.isKinematic = false;
            }
        }
    }
}
