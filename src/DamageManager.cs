using UnityEngine;

/// <summary>
/// Holds an object's hit points and tells its listeners of each hit and of its death.
/// </summary>
public class DamageManager : MonoBehaviour {

    public delegate void HitHandler(int damage, int hpLeft);
    public delegate void DeathHandler(GameObject target);

    public event HitHandler onHit;
    public event DeathHandler onDeath;

    public int hitPoints = 100;

    /// <summary>
    /// Called by the player's attack: a hit, or the death once the hit points reach 0.
    /// </summary>
    public void ApplyDamage(int damage)
    {
        hitPoints -= damage;
        if (hitPoints <= 0) {
            if (onDeath != null) {
                onDeath(gameObject);
            }
        } else if (onHit != null) {
            onHit(damage, hitPoints);
        }
    }
}
