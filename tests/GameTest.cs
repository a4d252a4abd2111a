using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as `play` does and drives it with the player's commands.
public abstract class GameTest {
    /// <summary>
    /// Every line the engine prints lands here, and the tests count or search these lines.
    /// </summary>
    protected readonly List<string> Printed = new();

    /// <summary>
    /// Engine, Time and Mouse are static and outlive a test, so each test resets them here. That is
    /// also why the assembly runs tests one at a time.
    /// </summary>
    protected GameTest() {
        Engine.Output = Printed.Add;
        Engine.Quitting = false;
        Time.timeScale = 1;
        Mouse.current.leftButton.Release();
        // An earlier test may have ended with a key held or the mouse moved, so these are released
        // before the game starts.
        Play("release a", "release d", "release w", "release space", "mouse 0");
        Host.Start();
    }

    protected static void Play(params string[] commands) {
        foreach (var command in commands) Host.Run(command);
    }

    // Past the intro and the first fade.
    protected static void Begin() => Play("press space", "wait 1.5");

    /// <summary>
    /// The 0.6 s wait lets the spell exist before it is made to hit the target.
    /// </summary>
    protected static void Cast(string target) => Play("click", "wait 0.6", $"hit Spell(Clone) {target}");

    /// <summary>
    /// The mouse value picks the raised hand (0.1 raises the left). The waits let the offer appear
    /// and the drink finish.
    /// </summary>
    protected static void Drink(string person, float mouse) =>
        Play($"hover {person}", "click", "wait 1", $"mouse {mouse}", "wait 0.5", "click", "wait 2.1");

    // From the street to the real fight: sleep, the dream's fight won, awake again, and the last trigger.
    protected static void ToRealFight() {
        Play("touch EndSequence", "wait 7.5", "touch EndSequence", "wait 6");
        Cast("FakeWizard");
        Cast("FakeWizard");
        Play("wait 12", "touch EndSequence", "wait 5");
    }

    protected int Count(string line) => Printed.Count(p => p == line);

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static IEnumerable<Potion> Potions(string pool) =>
        Get<List<Potion>>(Get<ContentPoolS<Potion>>(ContentPools.Inst, pool), "initialPool");

    protected static List<string> Lines(string pool) => Get<List<string>>(Get<ContentPoolS<string>>(ContentPools.Inst, pool), "initialPool");

    /// <summary>
    /// Reads a private field by reflection, so a renamed field fails here at run time.
    /// </summary>
    protected static T Get<T>(object target, string field) => (T)Scenes.Field(target.GetType(), field).GetValue(target);

    protected static T Set<T>(T target, string field, object value) => Scenes.Set(target, field, value);
}
