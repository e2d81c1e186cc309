// A stand-in for iTween, a third-party tween component that no package registry serves: only the
// type, so that a script can find and remove it. It tweens nothing.
using UnityEngine;

public class iTween : MonoBehaviour {
}
