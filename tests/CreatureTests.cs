/*
 * Builds a seagull, a zombie or a shark with its clips and settings, moves the inherited player
 * and steps the scene with Run, then checks the counted printed lines, the game's score and
 * health, and whether the creature is destroyed. Creatures get hit points through their
 * DamageManager, so the tests hurt and kill them directly, without a player attack.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The seagull, the zombie and the shark against the player, hurt and killed through their
/// DamageManager.
/// </summary>
public class CreatureTests : SceneTest {

    private static GameObject Creature(string name, float x, float z)
    {
        GameObject creature = Place(name, x, z);
        creature.AddComponent<Rigidbody>();
        creature.AddComponent<Animation>();
        // Twenty hit points: one 10-point hit leaves 10, a second kills, and a single 20-point hit
        // kills at once.
        creature.AddComponent<DamageManager>().hitPoints = 20;
        return creature;
    }

    private static ZombieAI Zombie(float x)
    {
        GameObject zombie = Creature("Zombie", x, 0f);
        ZombieAI ai = zombie.AddComponent<ZombieAI>();
        ai.idleAnimation = Clip(zombie, "idle", 1f);
        ai.walkAnimation = Clip(zombie, "walk", 1f);
        ai.attackAnimations = new[] { Clip(zombie, "bite", 0.4f) };
        ai.hitAnimation = Clip(zombie, "hit", 0.2f);
        ai.deathAnimation = Clip(zombie, "death", 0.5f);
        ai.walkSpeed = 5f;
        ai.playerSenseDistance = 10;
        ai.attackDistance = 1f;
        Run(Step);
        return ai;
    }

    private SharkAI Shark()
    {
        GameObject shark = Creature("Shark", -8f, 0f);
        SharkAI ai = shark.AddComponent<SharkAI>();
        ai.swimAnimation = Clip(shark, "swim", 1f);
        ai.attackAnimations = new[] { Clip(shark, "bite", 0.4f) };
        ai.hitAnimation = Clip(shark, "hit", 0.2f);
        ai.deathAnimation = Clip(shark, "death", 0.5f);
        ai.swimAroundPoint = Place("Water", 0f, 0f).transform;
        ai.swimRadius = 8f;
        ai.swimSpeed = 2f;
        ai.playerSenseDistance = 12;
        ai.attackDistance = 1f;
        ai.damageType = GameManager.DamageType.SharkBite;
        // About 21.5 units from the shark at (-8, 0, 0), beyond its sense distance of 12.
        player.transform.position = new Vector3(0f, 0f, 20f);
        Run(Step);
        return ai;
    }

    [Fact]
    public void SeagullTakesOffNearThePlayerAndGoes()
    {
        GameObject gull = Place("Gull", 10f, 0f);
        gull.AddComponent<AudioSource>().clip = new AudioClip { name = "squawk", length = 0.5f };
        gull.AddComponent<ScoringObject>().objectType = ScoringObjectType.Seagull;
        SeagullAI ai = gull.AddComponent<SeagullAI>();
        ai.flyStartAnimation = Clip(gull, "takeoff", 0.5f);
        ai.flyAnimation = Clip(gull, "fly", 1f);
        ai.takeOffSpeed = new Vector3(0f, 2f, 0f);
        ai.flySpeed = new Vector3(0f, 0f, 10f);
        ai.despawnDistance = 20f;
        Run(1f);
        Assert.Equal(new Vector3(10f, 0f, 0f), gull.transform.position);

        // Now 1.5 units from the gull.
        player.transform.position = new Vector3(8.5f, 0f, 0f);
        Run(0.5f);
        Assert.Equal(15, Game.score);
        Assert.Equal(1, Printed("Gull: sound squawk"));
        // Half a second at takeOffSpeed (0, 2, 0) lifts it about 1 unit with no forward move yet.
        Assert.True(gull.transform.position.y > 0.9f && gull.transform.position.z == 0f);
        Run(0.5f);
        Assert.Equal(1, Printed("Gull: clip fly"));
        Assert.True(gull.transform.position.z > 0f);
        // At 10 units a second forward it passes despawnDistance 20 within these 3 seconds; the
        // unchanged score shows the takeoff scored once.
        Run(3f);
        Assert.True(gull == null);
        Assert.Equal(15, Game.score);
    }

    [Fact]
    public void ZombieFollowsAndBitesThePlayerInRange()
    {
        ZombieAI zombie = Zombie(12f);
        Run(0.5f);
        Assert.Equal(new Vector3(12f, 0f, 0f), zombie.transform.position);

        // Seven units from the zombie, inside its sense distance of 10; at 5 units a second it is
        // within the attack distance of 1 well inside 1.5 seconds.
        player.transform.position = new Vector3(5f, 0f, 0f);
        Run(1.5f);
        Assert.Equal(1, Printed("Zombie: clip bite"));
        // One zombie bite takes 10 off the starting 100.
        Assert.Equal(90, Game.health);

        // Thirty-two units away, out of sense, so the zombie goes back to idle and prints that
        // clip a second time.
        player.transform.position = new Vector3(-20f, 0f, 0f);
        Run(0.5f);
        Assert.Equal(2, Printed("Zombie: clip idle"));
    }

    [Fact]
    public void ZombieMissesAPlayerWhoSteppedAway()
    {
        ZombieAI zombie = Zombie(1f);
        Run(Step);
        Assert.Equal(1, Printed("Zombie: clip bite"));
        // Two units from the zombie, past its attack distance of 1, before the 0.4-second bite
        // ends.
        player.transform.position = new Vector3(-1f, 0f, 0f);
        Run(0.3f);
        Assert.Equal(1, Printed("Zombie > miss"));
        Assert.Equal(100, Game.health);
    }

    [Fact]
    public void ZombieKilledMidBiteDoesNotHurtThePlayer()
    {
        ZombieAI zombie = Zombie(1f);
        Run(Step);
        Assert.Equal(1, Printed("Zombie: clip bite"));
        // Twenty damage takes all 20 hit points, so the bite in progress must not land.
        zombie.GetComponent<DamageManager>().ApplyDamage(20);
        Run(0.3f);
        Assert.Equal(100, Game.health);
    }

    [Fact]
    public void ZombieReactsToHitsUntilItDiesAndDespawns()
    {
        ZombieAI zombie = Zombie(30f);
        DamageManager damage = zombie.GetComponent<DamageManager>();
        // Leaves 10 hit points, a hit; the 0.2-second hit clip is over within 0.3 seconds and idle
        // plays again.
        damage.ApplyDamage(10);
        Assert.Equal(1, Printed("Zombie: clip hit"));
        Run(0.3f);
        Assert.Equal(2, Printed("Zombie: clip idle"));

        // The first call takes hit points to 0 and the second to -10, both reported as deaths; the
        // test expects the death clip only once and no further hit clip.
        damage.ApplyDamage(10);
        damage.ApplyDamage(10);
        Assert.Equal(1, Printed("Zombie: clip death"));
        Assert.Equal(1, Printed("Zombie: clip hit"));
        Run(0.6f);
        // The 0.5-second death clip is over by now.
        Assert.Equal(RigidbodyConstraints.FreezeRotation, zombie.GetComponent<Rigidbody>().constraints);
        Assert.False(zombie.GetComponent<Animation>().enabled);
        Run(3.1f);
        Assert.True(zombie == null);
    }

    [Fact]
    public void SharkCirclesUntilThePlayerSwimsNearThenBites()
    {
        SharkAI shark = Shark();
        Vector3 start = shark.transform.position;
        // About 14.4 units from the shark and not in water, so it keeps circling.
        player.transform.position = new Vector3(0f, 0f, 12f);
        Run(3f);
        float fromCentre = shark.transform.position.magnitude;
        // It stays near its 8-unit circle around the water at the origin, and moves more than 2
        // units over 3 seconds at swim speed 2.
        Assert.True(fromCentre > 6f && fromCentre < 9f);
        Assert.True(Vector3.Distance(start, shark.transform.position) > 2f);
        Assert.Equal(0, Printed("Shark: clip swim"));

        Game.isPlayerInWater = true;
        // Three units from the shark, and in water, so it gives chase, plays swim and bites: 100
        // minus 25 is 75.
        player.transform.position = shark.transform.position + new Vector3(0f, 0f, 3f);
        Run(1.3f);
        Assert.Equal(1, Printed("Shark: clip swim"));
        Assert.Equal(75, Game.health);
    }

    [Fact]
    public void SharkGivesUpThreeSecondsAfterThePlayerLeavesTheWater()
    {
        SharkAI shark = Shark();
        Game.isPlayerInWater = true;
        // Nine units from the shark, inside its sense distance of 12.
        player.transform.position = new Vector3(-8f, 0f, 9f);
        Run(Step);
        Assert.Equal(1, Printed("Shark: clip swim"));

        Game.isPlayerInWater = false;
        // The chase goes on for 3 seconds after the player leaves the water: no new swim clip at
        // 2.9 seconds, a second one by 3.1.
        Run(2.9f);
        Assert.Equal(1, Printed("Shark: clip swim"));
        Run(0.2f);
        Assert.Equal(2, Printed("Shark: clip swim"));
        Assert.Equal(100, Game.health);
    }

    [Fact]
    public void SharkReactsToHitsUntilItDiesAndDespawns()
    {
        SharkAI shark = Shark();
        DamageManager damage = shark.GetComponent<DamageManager>();
        damage.ApplyDamage(10);
        Run(0.3f);
        Assert.Equal(1, Printed("Shark: clip swim"));
        damage.ApplyDamage(10);
        damage.ApplyDamage(10);
        Assert.Equal(1, Printed("Shark: clip hit"));
        Run(0.6f);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, shark.GetComponent<Rigidbody>().constraints);
        Run(3.1f);
        Assert.True(shark == null);
    }

    [Fact]
    public void SharkKilledMidBiteDoesNotHurtThePlayer()
    {
        SharkAI shark = Shark();
        Game.isPlayerInWater = true;
        // Half a unit from the shark, inside its attack distance of 1.
        player.transform.position = new Vector3(-8f, 0f, 0.5f);
        Run(2 * Step);
        Assert.Equal(1, Printed("Shark: clip bite"));
        shark.GetComponent<DamageManager>().ApplyDamage(20);
        Run(0.3f);
        Assert.Equal(100, Game.health);
    }

    [Fact]
    public void SharkDrawsItsCircleAndTarget()
    {
        SharkAI shark = Shark();
        shark.gameObject.SendMessage("OnDrawGizmos");
        // Both points of each line lie 8 from the water's centre, e.g. 7.6 squared plus 2.5
        // squared is about 64: the green line joins two points on the circle, the red one goes
        // from the shark to a point ahead of it on the circle.
        Assert.Equal(1, Printed("Gizmos: line (8.0, 0.0, 0.0) to (7.6, 0.0, 2.5) RGBA(0.000, 1.000, 0.000, 1.000)"));
        Assert.Equal(1, Printed("Gizmos: line (-8.0, 0.0, 0.0) to (-7.6, 0.0, -2.5) RGBA(1.000, 0.000, 0.000, 1.000)"));
    }
}
