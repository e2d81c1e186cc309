using UnityEngine;

/// <summary>
/// Keeps the game's score and the player's health, and knows whether the player is in water.
/// </summary>
public class GameManager : MonoBehaviour {

    public enum DamageType
    {
        ZombieBite,
        SharkBite
    }

    private const int MaxHealth = 100;

    public int score{get; private set;}
    public int health{get; private set;}
    /// <summary>
    /// Set by whatever puts the player in water; the shark only follows a player in water.
    /// </summary>
    public bool isPlayerInWater = false;

    private void Awake()
    {
        health = MaxHealth;
    }

    public void HitScoringObject(ScoringObject scoringObject)
    {
        int points = ScoringObject.GetScoreForObject(scoringObject.objectType);
        score += points;
        Debug.Log("GameManager > " + ScoringObject.GetObjectNameByType(scoringObject.objectType) + " +" + points + ", score " + score);
    }

    public void ApplyDamage(Vector3 position, DamageType damageType)
    {
        health -= GetDamageForType(damageType);
        Debug.Log("GameManager > " + damageType + " at " + position + ", health " + health);
    }

    /// <summary>
    /// Health lost per damage type; any type not listed takes 1.
    /// </summary>
    private static int GetDamageForType(DamageType damageType)
    {
        switch (damageType) {
            case DamageType.ZombieBite:
                return 10;
            case DamageType.SharkBite:
                return 25;
            default:
                return 1;
        }
    }
}
