/*
 * Drives a seagull through three states. It idles until the player, read from
 * GoatController.position, comes within flyAwayDistance; it then scores its ScoringObject if one
 * is present, plays its audio and starts the take-off clip. While that clip plays, the bird moves
 * along its local takeOffSpeed. After that it switches to the fly clip and eases into flySpeed
 * over flyMomentum seconds. It destroys itself once it is despawnDistance from the player.
 */
using UnityEngine;

[RequireComponent(typeof (Animation))]
public class SeagullAI : MonoBehaviour {

    enum BehaviourPattern
    {
        Idle,
        FlyAway,
        Fly
    }

    /// <summary>
    /// Starts as Idle, the enum's zero value, because nothing assigns it before the first Update.
    /// </summary>
    private BehaviourPattern pattern;

    public AnimationClip flyStartAnimation;
    public AnimationClip flyAnimation;
    
    public Vector3 takeOffSpeed;
    public Vector3 flySpeed;

    public float flyMomentum = 1;
    private float momentum;

    public float flyAwayDistance = 2f;
    public float despawnDistance = 70f;

	void Start () {
	
	}

    void Update()
    {
        if (pattern == BehaviourPattern.Idle)
        {
            if (Vector3.Distance(transform.position, GoatController.position) <= flyAwayDistance)
            {
                ScoringObject scoring = GetComponent<ScoringObject>();
                if (scoring != null)
                {
                    scoring.Activate();
                }
                if (audio != null)
                {
                    audio.Play();
                }
                FlyAway();
            }
        }
        else if (pattern == BehaviourPattern.FlyAway)
        {
            // The clip check comes before the move, so on the frame the take-off clip ends the
            // bird still moves once by takeOffSpeed after Fly takes over.
            if (!animation.IsPlaying(flyStartAnimation.name)) {
                Fly();
            }
            transform.position += (transform.rotation * takeOffSpeed) * Time.deltaTime;
        }
        else if (pattern == BehaviourPattern.Fly)
        {
            momentum +=  Time.deltaTime;
            // Caps momentum so the Lerp factor momentum / flyMomentum rises from 0 to at most 1;
            // with flyMomentum 1 and 0.25 s elapsed, the bird covers a quarter of its full
            // flySpeed step.
            momentum = momentum > flyMomentum ? flyMomentum : momentum;
            transform.position = Vector3.Lerp(transform.position, 
                                              transform.position + (transform.rotation * flySpeed) * Time.deltaTime,
                                              momentum / flyMomentum);
            if (Vector3.Distance(transform.position, GoatController.position) >= despawnDistance)
            {
                Destroy(gameObject);
            }
        }
    }
    private void FlyAway()
    {
        pattern = BehaviourPattern.FlyAway;
        animation.Play(flyStartAnimation.name, PlayMode.StopAll);
    }
    private void Fly()
    {
        pattern = BehaviourPattern.Fly;
        animation.Play(flyAnimation.name, PlayMode.StopAll);
        // Resetting momentum restarts the ease-in each time Fly is entered.
        momentum = 0;
    }
}
