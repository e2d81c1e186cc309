/*
 * Marks a collider as something the player scores by touching, and maps each ScoringObjectType to
 * a point value. When a Player-tagged object enters its trigger, or collides with it while moving,
 * Activate clears the untouched flag, reports the object to GameRoot.Game.HitScoringObject and, if
 * configured, destroys the game object. Collisions also request an impact sound from
 * GameRoot.Sound, both for the player and for other bodies that hit hard enough near the player.
 * All touch handling is skipped while GameRoot.instance is null or activateOnTouch is false, but
 * Activate can still be called directly.
 */
using UnityEngine;

[RequireComponent (typeof(Collider))]
public class ScoringObject : MonoBehaviour
{
    public ScoringObjectType objectType = default(ScoringObjectType);
    /// <summary>
    /// When true, Activate destroys the whole game object right after reporting the hit.
    /// </summary>
    public bool destroyOnActivate = false;
    public Vector3 effectOffset = Vector3.zero;
    /// <summary>
    /// Gates both touch handlers, including their collision sounds; a direct call to Activate
    /// ignores it.
    /// </summary>
    public bool activateOnTouch = true;


    /// <summary>
    /// True from Start until the first Activate; the touch handlers check it so a touch scores at
    /// most once, but Activate itself does not check it.
    /// </summary>
    public bool untouched{get; private set;}
    private void Start () {
        untouched = true;
    }
    /// <summary>
    /// Marks the object touched before reporting, so the untouched checks in the touch handlers
    /// stop further activations even if the object is not destroyed.
    /// </summary>
    public void Activate() {
        untouched = false;
        Debug.Log ("ScroignObject > activate " + name + " {" + objectType + "}");
        // Without a GameRoot the object is still marked touched and may still be destroyed, but no
        // hit is reported.
        if (GameRoot.instance != null) {
            GameRoot.Game.HitScoringObject(this);
        }
        if (destroyOnActivate) {
            Destroy (gameObject);
        }
    }
    private void OnTriggerEnter(Collider other) {
        if (GameRoot.instance == null || !activateOnTouch) {
            return;
        }
        // Trigger contacts activate at any speed, unlike the collision path below, which needs the
        // player's body to be moving.
        if (untouched && other.gameObject.tag == "Player") {
            Activate ();
        }
    }

    private void OnCollisionEnter(Collision collision) {
        if (GameRoot.instance == null || !activateOnTouch) {
            return;
        }
        if (collision.gameObject.tag == "Player") {
            // The impact sound plays on every player collision, even after the object has already
            // been activated.
            GameRoot.Sound.GenerateSoundForCollider(
                                this.collider, 
                                collision.contacts[0].point);
            if (untouched) {
                // Only with the enough of speed otherwise we will activate every object on source
                if (collision.rigidbody.velocity.magnitude > 0.0001f) {
                    Activate ();
                }
            }
        } else {
            // Non-player impacts are voiced only within 40 units of the player, measured from this
            // object's own transform; a crate 45 units away that hits the floor stays silent.
            if (Vector3.Distance(GameRoot.Player.position, collider.gameObject.transform.position) > 40)
            {
                return;
            }
            // Only contacts with relative speed above 0.01 make a sound, so bodies settling
            // against each other stay quiet.
            if (collision.relativeVelocity.magnitude > 0.01f)
            {
                GameRoot.Sound.GenerateSoundForCollider(
                    this.collider,
                    collision.contacts[0].point);
            }
        }
    }

    /// <summary>
    /// Returns the declared member name, so Banana gives "Banana"; a value with no named member
    /// gives null.
    /// </summary>
    public static string GetObjectNameByType(ScoringObjectType objectType) {
        return System.Enum.GetName(typeof(ScoringObjectType), objectType);
    }
    /// <summary>
    /// Fixed point table keyed by type; Car and Grizzly are worth the most at 50, and several small
    /// props are worth 1.
    /// </summary>
    public static int GetScoreForObject(ScoringObjectType objectType) {
        switch (objectType) {
            case ScoringObjectType.ArmChair:
                return 10;
            case ScoringObjectType.Ball:
                return 5;
            case ScoringObjectType.Banana:
                return 3;
            case ScoringObjectType.Bed:
                return 10;
            case ScoringObjectType.Bottle:
                return 3;
            case ScoringObjectType.Bucket:
                return 2;
            case ScoringObjectType.Car:
                return 50;
            case ScoringObjectType.Carambola:
                return 3;
            case ScoringObjectType.Chair:
                return 7;
            case ScoringObjectType.Cocktail:
                return 2;
            case ScoringObjectType.Coconut:
                return 3;
            case ScoringObjectType.Crate:
                return 2;
            case ScoringObjectType.Dude:
                return 15;
            case ScoringObjectType.Dudette:
                return 15;
            case ScoringObjectType.Fence:
                return 12;
            case ScoringObjectType.FlowerBoat:
                return 5;
            case ScoringObjectType.FlowerDecoration:
                return 4;
            case ScoringObjectType.FlowerPot:
                return 6;
            case ScoringObjectType.Hammock:
                return 7;
            case ScoringObjectType.IceCream:
                return 3;
            case ScoringObjectType.IceCreamHolder:
                return 3;
            case ScoringObjectType.Lamp:
                return 9;
            case ScoringObjectType.Mango:
                return 3;
            case ScoringObjectType.Mirror:
                return 2;
            case ScoringObjectType.Net:
                return 6;
            case ScoringObjectType.NightStand:
                return 5;
            case ScoringObjectType.PalmTree:
                return 5;
            case ScoringObjectType.Pear:
                return 3;
            case ScoringObjectType.Pineapple:
                return 3;
            case ScoringObjectType.Plant:
                return 8;
            case ScoringObjectType.Rake:
                return 1;
            case ScoringObjectType.RubberRing:
                return 2;
            case ScoringObjectType.SandCastle:
                return 1;
            case ScoringObjectType.Screen:
                return 4;
            case ScoringObjectType.SeaShell:
                return 1;
            case ScoringObjectType.Shelf:
                return 10;
            case ScoringObjectType.Shovel:
                return 1;
            case ScoringObjectType.Sink:
                return 7;
            case ScoringObjectType.Sofa:
                return 10;
            case ScoringObjectType.Spider:
                return 30;
            case ScoringObjectType.Stool:
                return 8;
            case ScoringObjectType.SunBed:
                return 5;
            case ScoringObjectType.Table:
                return 5;
            case ScoringObjectType.Torch:
                return 10;
            case ScoringObjectType.Towel:
                return 1;
            case ScoringObjectType.TrashCan:
                return 6;
            case ScoringObjectType.Umbrella:
                return 7;
            case ScoringObjectType.WateringCan:
                return 1;
            case ScoringObjectType.Grizzly:
                return 50;
            case ScoringObjectType.Bear:
                return 40;
            case ScoringObjectType.Shark:
                return 30;
            case ScoringObjectType.Seagull:
                return 15;
            case ScoringObjectType.Boat:
                return 20;
            case ScoringObjectType.Horse:
                return 10;
            case ScoringObjectType.Ring:
                return 20;
            case ScoringObjectType.Barrel:
                return 5;
            case ScoringObjectType.Crystal:
                return 25;
            case ScoringObjectType.FellowPenguin:
                return 30;
            case ScoringObjectType.Snowman:
                return 20;
            case ScoringObjectType.LargeBox:
                return 7;
            // Any type not listed above scores 1, the same as Rake or Towel.
            default:
                return 1;
        }
    }
}
