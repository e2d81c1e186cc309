/*
 * Drives a shark that circles a point until the player is close and in the water, then chases,
 * attacks and reacts to damage. FixedUpdate runs a state machine over BehaviourPattern. Circle
 * steers toward targetSwimPoint on a ring of swimRadius around swimAroundPoint, Follow and Attack
 * steer toward GoatController.position, Hit waits for its clip to end, and Death does nothing.
 * Damage arrives through DamageManager's onHit and onDeath events, which are subscribed in
 * OnEnable and dropped in OnDisable or on death. The player counts as out of the water only after
 * OutOfWaterTimeout seconds on land.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof (AudioSource))]
public class SharkAI : MonoBehaviour {

    /// <summary>
    /// Inspector pairing of a state with clips; PlaySound uses only the first binding whose pattern
    /// matches and picks one of its clips at random.
    /// </summary>
    [System.Serializable]
    public class SoundBinding
    {
        public BehaviourPattern pattern;
        public AudioClip[] sounds;
    }

    public enum BehaviourPattern
    {
        Circle,
        Follow,
        Attack,
        Hit,
        Death
    }

    private const float AngleStep = 20f;
    /// <summary>
    /// Grace period in seconds during which the shark still treats a player who has left the water
    /// as being in it.
    /// </summary>
    private const float OutOfWaterTimeout = 3f;

    public float swimSpeed = 10f;
    public float turnSpeed = 5f;
    /// <summary>
    /// Playback speed applied to swimAnimation by Follow and Circle.
    /// </summary>
    public float swimAnimationName = 1.0f;
    
    private BehaviourPattern pattern;

    public AnimationClip swimAnimation;
    public AnimationClip[] attackAnimations;
    public AnimationClip idleAnimation;
    public AnimationClip hitAnimation;
    public AnimationClip deathAnimation;

    /// <summary>
    /// Chasing starts at or within this range, if the player is in the water, and stops at or
    /// beyond it.
    /// </summary>
    public int playerSenseDistance = 50;
    /// <summary>
    /// Range at which Follow switches to Attack; the delayed damage still lands up to 1.5 times
    /// this range.
    /// </summary>
    public float attackDistance = 0.5f;
    
    public float followSoundProbabilty = 0.05f;
    public SoundBinding[] behaviourSounds;

    public Transform swimAroundPoint;
    public float swimRadius;
    /// <summary>
    /// Angle in degrees of targetSwimPoint around swimAroundPoint, measured from +x toward +z.
    /// </summary>
    private float swimAngle;

    public GameManager.DamageType damageType;
    
    /// <summary>
    /// Current Circle destination; DetectClosestSwimPoint sets its y to the centre's height, and
    /// FindNextSwimPoint leaves y unchanged.
    /// </summary>
    protected Vector3 targetSwimPoint;

    private float outOfWaterTime;

    void OnEnable()
    {
        // Each enable restarts in Circle and subscribes again; OnDisable unsubscribes, so repeated
        // disable and enable cycles do not stack handlers.
        pattern = BehaviourPattern.Circle;
        if (idleAnimation != null)
        {
            animation.Play(idleAnimation.name,
                           PlayMode.StopAll);
        }
        DamageManager dm = GetComponent<DamageManager>();
        if (dm != null) {
            dm.onHit += HandleonHit;
            dm.onDeath += HandleonDeath;
        }
        // Seeds the circle at the ring point nearest the shark's current position.
        DetectClosestSwimPoint(transform.position);
    }

    void OnDisable()
    {
        RemoveDamageListeners();
    }

    private void RemoveDamageListeners()
    {
        DamageManager dm = GetComponent<DamageManager>();
        if (dm != null)
        {
            dm.onHit -= HandleonHit;
            dm.onDeath -= HandleonDeath;
        }
    }

    void HandleonDeath (GameObject target)
    {
        Death();
    }

    void HandleonHit (int damage, int hpLeft)
    {
        Hit();
    }
    
    /// <summary>
    /// Projects self onto the ring in the xz plane: R is the horizontal distance to the centre, and
    /// the offset is rescaled to swimRadius. With the centre at (0,0,0), a radius of 10 and the
    /// shark at (3,y,4), R is 5, the target is (6, centre y, 8) and swimAngle is about 53.13.
    /// </summary>
    private void DetectClosestSwimPoint(Vector3 self) {
        Vector3 center = swimAroundPoint.position;

        float R = Mathf.Sqrt( Mathf.Pow(self.x - center.x, 2f) + Mathf.Pow(self.z - center.z, 2f));
        targetSwimPoint.x = center.x + swimRadius * ((self.x - center.x) / R);
        targetSwimPoint.y = swimAroundPoint.position.y;
        targetSwimPoint.z = center.z + swimRadius * ((self.z - center.z) / R);
        
        // The start angle is measured from the x axis toward z, as FindNextSwimPoint places points.
        swimAngle = Mathf.Atan2(targetSwimPoint.z - center.z, targetSwimPoint.x - center.x) * Mathf.Rad2Deg;
    }
    private void FindNextSwimPoint() {
        // Advances 18 degrees per step, so one lap of the ring takes 20 points.
        swimAngle += 18f;
        Vector3 center = swimAroundPoint.position;
        targetSwimPoint.x = center.x + swimRadius * Mathf.Cos(Mathf.Deg2Rad * swimAngle);
        targetSwimPoint.z = center.z + swimRadius * Mathf.Sin(Mathf.Deg2Rad * swimAngle);
    }

    private void FixedUpdate()
    {
        Vector3 target;

        if (pattern == BehaviourPattern.Circle) {
            target = targetSwimPoint;
        } else {
            target = GoatController.position;
        }
        
        // Flattened after normalizing, so its length may be under 1; Circle uses it only to turn,
        // and Follow normalizes it again before moving.
        Vector3 direction = (target - transform.position).normalized;
        direction.y = 0;

        // dist is always measured to the player and tdist to the current target; the two differ
        // only in Circle.
        float dist = Vector3.Distance(transform.position, GoatController.position);

        float tdist = Vector3.Distance(transform.position, target);

        // inWater becomes false only after the countdown from OutOfWaterTimeout runs out, and any
        // step with the player in water refills it; at a fixedDeltaTime of 0.02 that is about 150
        // steps on land.
        bool inWater = true; 
        if (GameRoot.Game.isPlayerInWater) {
            outOfWaterTime = OutOfWaterTimeout;
        } else {
            if (outOfWaterTime > 0f) {
                outOfWaterTime -= Time.fixedDeltaTime;
            } else {
                outOfWaterTime = 0f;
                inWater = false;
            }
        }

        if (pattern == BehaviourPattern.Circle) {
            
            if (inWater && dist <= playerSenseDistance) {
                Follow();
            } else {
                // The next ring point is picked once the shark is within swimSpeed units of the
                // current one, not on exact arrival, while it moves at only half swimSpeed per
                // second.
                if (tdist <= swimSpeed) {
                    FindNextSwimPoint();
                }
                transform.rotation = Quaternion.Slerp(transform.rotation,
                                                      Quaternion.LookRotation(direction),
                                                      Time.fixedDeltaTime * turnSpeed);
                // Moves along its facing rather than straight at the target, so the path curves
                // while the Slerp turns it.
                transform.position += transform.forward * swimSpeed * Time.fixedDeltaTime / 2f;
            }
        } else if (pattern == BehaviourPattern.Attack)
        {
            transform.LookAt(new Vector3(target.x,
                                         transform.position.y,
                                         target.z));
            bool playing = false;
            // Waits for whichever attack clip is playing to finish before deciding whether to
            // strike again or resume the chase.
            foreach (AnimationClip ac in attackAnimations)
            {
                if (animation.IsPlaying(ac.name))
                {
                    playing = true;
                    break;
                }
            }
            if (!playing)
            {
                if (dist <= attackDistance)
                {
                    Attack();
                }
                else
                {
                    Follow();
                }
            }
        } else if (pattern == BehaviourPattern.Follow)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation,
                                                  Quaternion.LookRotation(direction),
                                                  Time.deltaTime * turnSpeed);
            transform.position += direction.normalized * swimSpeed * Time.deltaTime;

            // Attack takes precedence; otherwise leaving the water after the grace period, or
            // reaching sense range or beyond, sends the shark back to circling.
            if (dist <= attackDistance)
            {
                Attack();
            } else if (!inWater || dist >= playerSenseDistance) {
                Circle();
            }

            // Rolled every physics step, so 0.05 at 50 steps per second tries about 2.5 times a
            // second; PlaySound drops the attempt while the source is busy.
            if (followSoundProbabilty != 0 && Random.value < followSoundProbabilty)
            {
                PlaySound(BehaviourPattern.Follow);
            }
        }
        else if (pattern == BehaviourPattern.Hit)
        {

            // Returns to Circle, not Follow, once the hit clip ends; Follow resumes on a later
            // step if the player is still close and in the water.
            if (hitAnimation != null &&
                !animation.IsPlaying(hitAnimation.name))
            {
                Circle();
            }
        }
        else if (pattern == BehaviourPattern.Death)
        {
        }
    }

    private void Attack()
    {
        pattern = BehaviourPattern.Attack;

        // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
        // Length - 1.
        AnimationClip ac = attackAnimations[Random.Range(0, attackAnimations.Length)];
        animation.CrossFade(ac.name, 0.01f);
        PlaySound(BehaviourPattern.Attack);
        // Damage is checked halfway through the chosen clip, and only lands if the shark is still
        // alive and the player is still within 1.5 times attackDistance.
        StartCoroutine(ApplyDamageLater(ac.length / 2f));
    }

    /// <summary>
    /// Does nothing while the AudioSource is playing anything, so a new sound never cuts off the
    /// current one. If no binding matches, or the matching binding has no clips, nothing plays.
    /// </summary>
    private void PlaySound(BehaviourPattern pattern, bool repeat = false)
    {
        if (audio.isPlaying) {
            return;
        }

        foreach (SoundBinding soundBinding in behaviourSounds)
        {
            if (soundBinding.pattern == pattern)
            {
                if (soundBinding.sounds.Length > 0)
                {
                    if (repeat) {
                        audio.loop = true;
                        audio.clip = soundBinding.sounds[Random.Range(0, soundBinding.sounds.Length)];
                        audio.Play();
                    } else {
                        audio.PlayOneShot(soundBinding.sounds[Random.Range(0, soundBinding.sounds.Length)]);
                    }
                }
                break;
            }
        }
    }


    private IEnumerator ApplyDamageLater(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (GameRoot.instance != null && pattern != BehaviourPattern.Death &&
            Vector3.Distance(GoatController.position, transform.position) <= attackDistance * 1.5f)
        {
            GameRoot.Game.ApplyDamage(transform.position, damageType);
        }
    }
    
    private void Follow()
    {
        pattern = BehaviourPattern.Follow;
        animation.CrossFade(swimAnimation.name, 0.1f);
        animation[swimAnimation.name].speed = swimAnimationName;
    }

    private void Circle() {
        pattern = BehaviourPattern.Circle;
        if (swimAnimation != null)
        {
            animation.CrossFade(swimAnimation.name, 0.1f);
            animation[swimAnimation.name].speed = swimAnimationName;
        } else {
            animation.Stop();
        }
    }

    private void Hit()
    {
        // Without a hitAnimation the shark keeps its current state and only plays the hit sound.
        if (hitAnimation != null)
        {
            animation.CrossFade(hitAnimation.name, 0.1f);
            pattern = BehaviourPattern.Hit;
        } else {
        }
        PlaySound(BehaviourPattern.Hit);
    }
    private void Death() {
        // Setting Death first stops all steering in FixedUpdate and makes any pending
        // ApplyDamageLater skip its damage.
        pattern = BehaviourPattern.Death;
        if (deathAnimation != null)
        {
            animation.Play(deathAnimation.name,
                           PlayMode.StopAll);
            StartCoroutine(DisableAnimationsLater(deathAnimation.length));
        }
        else
        {
        }
        PlaySound(BehaviourPattern.Death);
        // After unsubscribing, later hits and any repeated death event are ignored.
        RemoveDamageListeners();
    }

    /// <summary>
    /// Runs only when a death clip exists. Once the clip has played, animation is switched off and
    /// rotation is frozen, so the body is left to physics, and then a DespawnOnIdle component is
    /// added.
    /// </summary>
    private IEnumerator DisableAnimationsLater(float timeout)
    {
        yield return new WaitForSeconds(timeout);
        if (animation != null)
        {
            animation.Stop();
            animation.enabled = false;
        }
        rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        gameObject.AddComponent<DespawnOnIdle>();
    }

    /// <summary>
    /// Editor aid that draws the swim ring in green in steps of PI/10, starting at the +x point of
    /// the ring, plus a red line to the current target.
    /// </summary>
    void OnDrawGizmos() {
        if (swimAroundPoint != null) {
            Gizmos.color = Color.green;
            Vector3 start, prev, cur;
            start = prev = swimAroundPoint.position - Vector3.left * swimRadius;
            for (float ang = 0; ang <= 2 * Mathf.PI; ang += Mathf.PI / 10) {
                cur = swimAroundPoint.position + new Vector3(Mathf.Cos(ang),
                                                                0,
                                                                Mathf.Sin(ang)) * swimRadius;
                Gizmos.DrawLine (prev,
                                 cur);
                prev = cur;
            }
            Gizmos.DrawLine(prev, start);
        }
        // The red line is hidden while no target has been set.
        if (targetSwimPoint != Vector3.zero)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, targetSwimPoint);
        }
    }
}
