/*
 * Drives a land enemy that idles until the player is within playerSenseDistance, walks straight at
 * them and attacks once within attackDistance. Update runs the BehaviourPattern state machine
 * every frame, steering toward GoatController.position. Hit waits for its clip and then returns to
 * Idle, and Death stops all behaviour. Damage events come from a DamageManager on the same object;
 * they are subscribed in OnEnable and removed on disable or death. Each attack picks a random clip
 * and applies damage through a coroutine halfway into it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(AudioSource))]
public class ZombieAI : MonoBehaviour {

    /// <summary>
    /// Inspector pairing of a state with clips; only the first binding that matches is used, and
    /// one of its clips is picked at random.
    /// </summary>
    [System.Serializable]
    public class SoundBinding
    {
        public BehaviourPattern pattern;
        public AudioClip[]      sounds;
    }

	public enum BehaviourPattern {
        Idle,
        Follow,
        Attack,
        Hit,
        Death
    }

    public float walkSpeed = 10f;
    public float walkAnimationSpeed = 1.0f;
    
    /// <summary>
    /// Starts as Idle, the enum's zero value; OnEnable also sets it explicitly.
    /// </summary>
    private BehaviourPattern pattern;

    public AnimationClip walkAnimation;
    public AnimationClip[] attackAnimations;
    public AnimationClip idleAnimation;
    public AnimationClip hitAnimation;
    public AnimationClip deathAnimation;

    /// <summary>
    /// Chasing starts at or within this range and stops at or beyond it.
    /// </summary>
    public int playerSenseDistance = 50;
    public float attackDistance = 0.5f;
    
    public float followSoundProbabilty = 0.05f;
    public SoundBinding[] behaviourSounds;

    public GameManager.DamageType damageType;
    
    void OnEnable()
    {
        // Each enable resets to Idle and subscribes again; the unsubscribe in OnDisable keeps
        // handlers from stacking.
        pattern = BehaviourPattern.Idle;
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

    private void Update()
    {
        Vector3 target = GoatController.position;
        // Keeps the height difference, so when Follow moves the zombie a player above or below
        // pulls it up or down as well.
        Vector3 direction = target - transform.position;
        float dist = Vector3.Distance(transform.position, target);

        if (pattern == BehaviourPattern.Idle)
        {
            if (dist <= playerSenseDistance)
            {
                Follow();
            }
        }
        else if (pattern == BehaviourPattern.Attack)
        {
            // Looks at the player's x and z at the zombie's own height, so it turns only around
            // the vertical axis.
            transform.LookAt(new Vector3(target.x,
                                         transform.position.y,
                                         target.z),
                             Vector3.up);
            bool playing = false;
            // Waits for any attack clip still playing before striking again or going back to the
            // chase.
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
        }
        else if (pattern == BehaviourPattern.Follow)
        {
            // The move happens after dist was measured, so the range checks below use the distance
            // from the start of the frame.
            transform.position += direction.normalized * walkSpeed * Time.deltaTime;
            transform.LookAt(new Vector3(target.x,
                                         transform.position.y,
                                         target.z),
                             Vector3.up);

            // Attack takes precedence; reaching sense range or beyond drops the zombie back to
            // Idle.
            if (dist <= attackDistance)
            {
                Attack();
            } else if (dist >= playerSenseDistance) {
                Idle();
            }

            // Rolled every frame, so the rate depends on the frame rate: 0.05 at 60 fps tries
            // about 3 times a second, and PlaySound drops the attempt while the source is busy.
            if (followSoundProbabilty != 0 && Random.value < followSoundProbabilty)
            {
                PlaySound(BehaviourPattern.Follow);
            }
        }
        else if (pattern == BehaviourPattern.Hit)
        {

            // Goes to Idle when the hit clip ends; on the next frame Idle switches to Follow again
            // if the player is still within range.
            if (hitAnimation != null &&
                !animation.IsPlaying(hitAnimation.name))
            {
                Idle();
            }
        }
        else if (pattern == BehaviourPattern.Death)
        {
        }
    }

    private void Attack()
    {
        pattern = BehaviourPattern.Attack;

        // Random.Range with int bounds excludes the upper bound, so any clip in the array can be
        // picked.
        AnimationClip ac = attackAnimations[Random.Range(0, attackAnimations.Length)];
        animation.CrossFade(ac.name, 0.01f);
        PlaySound(BehaviourPattern.Attack);
        // The hit lands halfway through the clip, and only if the zombie is still alive and the
        // player is still within 1.5 times attackDistance.
        StartCoroutine(ApplyDamageLater(ac.length / 2f));
    }

    /// <summary>
    /// Does nothing while the AudioSource is playing anything; if no binding matches, or the
    /// matching binding has no clips, nothing plays.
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
        if (GameRoot.instance != null && pattern != BehaviourPattern.Death)
        {
            if (Vector3.Distance(GoatController.position, transform.position) <= attackDistance * 1.5f)
            {
                Debug.Log ("Zombie > attack");
                GameRoot.Game.ApplyDamage(transform.position, damageType);
            } else {

                Debug.Log ("Zombie > miss");
            }
        }
    }
    
    private void Follow()
    {
        pattern = BehaviourPattern.Follow;
        animation.CrossFade(walkAnimation.name, 0.1f);
        animation[walkAnimation.name].speed = walkAnimationSpeed;
    }

    /// <summary>
    /// Without an idleAnimation all clips stop, so the zombie holds its last pose.
    /// </summary>
    private void Idle() {
        pattern = BehaviourPattern.Idle;
        if (idleAnimation != null)
        {
            animation.CrossFade(idleAnimation.name, 0.1f);
        } else {
            animation.Stop();
        }
    }

    private void Hit()
    {
        // Without a hitAnimation the zombie stays in its current state and only plays the hit
        // sound.
        if (hitAnimation != null)
        {
            animation.CrossFade(hitAnimation.name, 0.1f);
            pattern = BehaviourPattern.Hit;
        } else {
        }
        PlaySound(BehaviourPattern.Hit);
    }
    private void Death() {
        // Setting Death first halts the Update state machine and makes any pending
        // ApplyDamageLater skip its damage; unsubscribing afterward means later hits are ignored.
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
        RemoveDamageListeners();
    }

    /// <summary>
    /// Runs only when a death clip exists. Once the clip has played, animation is switched off and
    /// rotation is frozen for the physics body, and then a DespawnOnIdle component is added.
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
}
