using UnityEngine;

/// <summary>
/// Plays the scene's impact sounds from one AudioSource on the root object.
/// </summary>
[RequireComponent (typeof(AudioSource))]
public class SoundManager : MonoBehaviour {

    public AudioClip[] impactSounds;

    /// <summary>
    /// Plays a random impact clip at the point; with no clips it plays nothing.
    /// </summary>
    public void GenerateSoundForCollider(Collider collider, Vector3 point)
    {
        if (impactSounds.Length == 0) {
            return;
        }
        // The one source moves to each impact, so the sound comes from where it happened.
        transform.position = point;
        audio.PlayOneShot(impactSounds[Random.Range(0, impactSounds.Length)]);
    }
}
