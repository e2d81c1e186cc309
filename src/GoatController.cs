using UnityEngine;

/// <summary>
/// The player's goat, on the object tagged "Player"; the creatures read where it is from here.
/// </summary>
public class GoatController : MonoBehaviour {

    /// <summary>
    /// The player's current position.
    /// </summary>
    public static Vector3 position
    {
        get { return GameRoot.Player.position; }
    }

    private void Awake()
    {
        GameRoot.Player = transform;
    }
}
