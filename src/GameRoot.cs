using UnityEngine;

/// <summary>
/// The scene's root object: gives the scripts the game's managers and the player.
/// </summary>
public class GameRoot : MonoBehaviour {

    /// <summary>
    /// The root of the running scene; null once it is destroyed.
    /// </summary>
    public static GameRoot instance{get; private set;}
    public static GameManager Game{get; private set;}
    public static SoundManager Sound{get; private set;}
    /// <summary>
    /// The player's object; GoatController sets it and reads its position from it.
    /// </summary>
    public static Transform Player;

    private void Awake()
    {
        instance = this;
        // Both managers stand on the root's own object.
        Game = GetComponent<GameManager>();
        Sound = GetComponent<SoundManager>();
    }
}
