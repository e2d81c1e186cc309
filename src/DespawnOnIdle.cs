using UnityEngine;

/// <summary>
/// Destroys its object once its rigidbody has stayed slower than idleSpeed for idleTime seconds.
/// </summary>
public class DespawnOnIdle : MonoBehaviour {

    public float idleSpeed = 0.1f;
    public float idleTime = 3f;
    private float idleFor;

    private void Update()
    {
        if (rigidbody.velocity.magnitude < idleSpeed) {
            idleFor += Time.deltaTime;
            if (idleFor >= idleTime) {
                Debug.Log("DespawnOnIdle > despawn " + name);
                Destroy(gameObject);
            }
        } else {
            idleFor = 0;
        }
    }
}
