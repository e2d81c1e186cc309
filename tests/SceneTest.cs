using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's scene is static: tests that step it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A scene with the root object and the player, as a scene file gives them, and the lines that the
/// game and the stand-in print while it runs.
/// </summary>
public abstract class SceneTest : IDisposable {

    protected const float Step = 0.02f;
    protected readonly GameObject root;
    protected readonly GameObject player;
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected SceneTest()
    {
        Scene.Clear();
        Console.SetOut(output);
        root = new GameObject("Root");
        root.AddComponent<GameManager>();
        root.AddComponent<SoundManager>().impactSounds = new[] { new AudioClip { name = "thud", length = 0.1f } };
        root.AddComponent<GameRoot>();
        player = new GameObject("Goat");
        player.tag = "Player";
        player.AddComponent<GoatController>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        Run(Step);
    }

    protected GameManager Game
    {
        get { return root.GetComponent<GameManager>(); }
    }

    protected static void Run(float seconds)
    {
        for (int frame = (int)Math.Round(seconds / Step); frame > 0; frame--) {
            Scene.Step(Step);
        }
    }

    /// <summary>
    /// How many printed lines so far read exactly so.
    /// </summary>
    protected int Printed(string line)
    {
        return output.ToString().Split(Environment.NewLine).Count(l => l == line);
    }

    protected static GameObject Place(string name, float x, float z)
    {
        GameObject placed = new GameObject(name);
        placed.transform.position = new Vector3(x, 0f, z);
        return placed;
    }

    protected static AnimationClip Clip(GameObject owner, string name, float length)
    {
        AnimationClip clip = new AnimationClip { name = name, length = length };
        owner.GetComponent<Animation>().AddClip(clip, name);
        return clip;
    }

    protected static Collision Hit(GameObject by, Vector3 relativeVelocity, Vector3 point)
    {
        return new Collision { gameObject = by, relativeVelocity = relativeVelocity, contacts = new[] { new ContactPoint { point = point } } };
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Scene.Clear();
    }
}
