// The start: one small scene built in code, as a scene file would give it, run by the engine
// stand-in of stubs/. This plays the host's part only: it steps the frames, walks the player and
// plays the physics engine; all that happens else is the game's own code.
using System;
using UnityEngine;

public static class Example {

    /// <summary>
    /// Each frame is 0.02 seconds, so a second of waiting is 50 frames and walking covers 0.06
    /// units a frame at walking speed.
    /// </summary>
    private const float Step = 0.02f;
    private const float WalkSpeed = 3f;
    /// <summary>
    /// Set in Main before any Walk, Wait or Touch, all of which read it.
    /// </summary>
    private static GameObject player;

    public static void Main()
    {
        GameObject root = new GameObject("GameRoot");
        root.AddComponent<GameManager>();
        // SoundManager's RequireComponent makes the stub's AddComponent add an AudioSource first,
        // and this assignment replaces the empty array that AddComponent puts in impactSounds.
        root.AddComponent<SoundManager>().impactSounds = new[] { new AudioClip { name = "thud", length = 0.3f } };
        // GameRoot's Awake takes both managers from this same object, so they must sit beside it
        // here.
        root.AddComponent<GameRoot>();

        player = new GameObject("Goat");
        // GoatController's Awake stores this transform in GameRoot.Player, which the creatures
        // read through GoatController.position.
        player.tag = "Player";
        player.AddComponent<GoatController>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();

        GameObject crate = Place("Crate", 3f, 0f);
        crate.AddComponent<ScoringObject>().objectType = ScoringObjectType.Crate;

        GameObject lamp = Place("Lamp", 6f, 0f);
        Rigidbody lampBody = lamp.AddComponent<Rigidbody>();
        // The lamp starts kinematic and without gravity; both flags are printed after the player
        // touches it.
        lampBody.isKinematic = true;
        lampBody.useGravity = false;
        lamp.AddComponent<WakeOnTouch>();

        GameObject seagull = Place("Seagull", 9f, 1f);
        seagull.AddComponent<AudioSource>().clip = new AudioClip { name = "squawk", length = 0.5f };
        seagull.AddComponent<ScoringObject>().objectType = ScoringObjectType.Seagull;
        SeagullAI gull = seagull.AddComponent<SeagullAI>();
        gull.flyStartAnimation = Clip(seagull, "takeoff", 0.5f);
        gull.flyAnimation = Clip(seagull, "fly", 1f);
        gull.takeOffSpeed = new Vector3(0f, 2f, 2f);
        gull.flySpeed = new Vector3(0f, 2f, 8f);
        gull.despawnDistance = 20f;

        // Nine units from where the walk to (13, 0, 0) ends, inside the zombie's sense distance of
        // 10.
        GameObject zombie = Creature("Zombie", 22f, 0f);
        ZombieAI zombieAI = zombie.AddComponent<ZombieAI>();
        zombieAI.idleAnimation = Clip(zombie, "idle", 1f);
        zombieAI.walkAnimation = Clip(zombie, "walk", 1f);
        zombieAI.attackAnimations = new[] { Clip(zombie, "bite", 1f) };
        zombieAI.hitAnimation = Clip(zombie, "hit", 0.5f);
        zombieAI.deathAnimation = Clip(zombie, "death", 1f);
        zombieAI.walkSpeed = 2f;
        zombieAI.playerSenseDistance = 10;
        zombieAI.attackDistance = 1.5f;

        GameObject water = Place("Water", 14f, -20f);
        // Eight units from the water's centre, which is the shark's swim radius.
        GameObject shark = Creature("Shark", 22f, -20f);
        SharkAI sharkAI = shark.AddComponent<SharkAI>();
        sharkAI.swimAnimation = Clip(shark, "swim", 1f);
        sharkAI.attackAnimations = new[] { Clip(shark, "bite", 1f) };
        sharkAI.hitAnimation = Clip(shark, "hit", 0.5f);
        sharkAI.deathAnimation = Clip(shark, "death", 1f);
        sharkAI.swimAroundPoint = water.transform;
        sharkAI.swimRadius = 8f;
        sharkAI.swimSpeed = 2f;
        sharkAI.playerSenseDistance = 12;
        sharkAI.attackDistance = 2f;
        // GameManager takes 25 health for each shark bite.
        sharkAI.damageType = GameManager.DamageType.SharkBite;

        Wait(1f);
        // The scene view draws the shark's circle and its target now and again as it swims.
        shark.SendMessage("OnDrawGizmos");
        Walk(crate.transform.position);
        Touch(crate);
        Walk(lamp.transform.position);
        Touch(lamp);
        Console.WriteLine("Lamp: kinematic " + lampBody.isKinematic + ", gravity " + lampBody.useGravity);
        Walk(new Vector3(13f, 0f, 0f));
        Wait(4.5f);
        // The player's attack, three blows a second apart.
        for (int blow = 0; blow < 3; blow++) {
            // With 30 hit points the first two blows are hits (20, then 10 left) and the third
            // reaches 0, so DamageManager reports the death.
            zombie.GetComponent<DamageManager>().ApplyDamage(10);
            Wait(1f);
        }
        Wait(4f);
        shark.SendMessage("OnDrawGizmos");
        Walk(new Vector3(14f, 0f, -12f));
        // The host sets this by hand, because the shark only follows a player in water.
        GameRoot.Game.isPlayerInWater = true;
        // This point is 4 units from the water's centre.
        Walk(new Vector3(14f, 0f, -16f));
        Wait(3f);
        Walk(new Vector3(14f, 0f, -12f));
        GameRoot.Game.isPlayerInWater = false;
        Walk(new Vector3(14f, 0f, 0f));
        Wait(3f);

        // A destroyed object compares equal to null, so these show whether each despawned.
        Console.WriteLine("Seagull gone: " + (seagull == null) + ", zombie gone: " + (zombie == null));
        Console.WriteLine("Score " + GameRoot.Game.score + ", health " + GameRoot.Game.health);
    }

    private static GameObject Place(string name, float x, float z)
    {
        GameObject placed = new GameObject(name);
        placed.transform.position = new Vector3(x, 0f, z);
        return placed;
    }

    private static GameObject Creature(string name, float x, float z)
    {
        GameObject creature = Place(name, x, z);
        creature.AddComponent<Rigidbody>();
        creature.AddComponent<Animation>();
        // 30 hit points, so three 10-point blows kill.
        creature.AddComponent<DamageManager>().hitPoints = 30;
        return creature;
    }

    private static AnimationClip Clip(GameObject owner, string name, float length)
    {
        AnimationClip clip = new AnimationClip { name = name, length = length };
        // Registered under its own name, so the Animation's indexer and IsPlaying find it by the
        // name that the scripts play.
        owner.GetComponent<Animation>().AddClip(clip, name);
        return clip;
    }

    /// <summary>
    /// Moves the player to the point at walking speed, a frame at a time.
    /// </summary>
    private static void Walk(Vector3 to)
    {
        Rigidbody body = player.GetComponent<Rigidbody>();
        Vector3 way = to - player.transform.position;
        // Nothing simulates the body, so the position is moved by hand; the velocity is still set
        // so that Touch and the scripts see the walking speed.
        body.velocity = way.normalized * WalkSpeed;
        // The frame count is cut to a whole number, e.g. 3 units at 3 per second is 50 frames; the
        // final assignment covers any part of a frame left over.
        for (int frame = (int)(way.magnitude / WalkSpeed / Step); frame > 0; frame--) {
            player.transform.position += body.velocity * Step;
            Scene.Step(Step);
        }
        player.transform.position = to;
    }

    private static void Wait(float seconds)
    {
        // Standing still, so nothing that reads the velocity during the wait sees the last walk.
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        for (int frame = (int)(seconds / Step); frame > 0; frame--) {
            Scene.Step(Step);
        }
    }

    /// <summary>
    /// The physics engine's report of the walking player running into the object.
    /// </summary>
    private static void Touch(GameObject other)
    {
        // The Collision's rigidbody property resolves to the player's Rigidbody through
        // gameObject.
        other.SendMessage("OnCollisionEnter", new Collision {
            gameObject = player,
            relativeVelocity = player.GetComponent<Rigidbody>().velocity,
            contacts = new[] { new ContactPoint { point = player.transform.position } }
        });
    }
}
