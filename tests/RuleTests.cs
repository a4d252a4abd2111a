/*
 * Tests that check the rules other game code depends on, each built on the GameTest base. Private
 * fields are set and read by name through Set and Get. Scene tests start with Begin and advance
 * time with Play scripts or Engine.Step. Results are read from Engine.Objects, printed lines and
 * the Inst singletons. Some tests need no scene and build their objects directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Effects;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;

// The rules that the jobs rest on, grouped by part.
public class RuleTests : GameTest {
    [Fact]
    public void ContentPoolGivesEachItemOnceBeforeAnyRepeats() {
        // The pool is seeded with three items through its initialPool field and popped six times,
        // so it goes through two full rounds.
        var pool = Set(new ContentPoolS<string>(), "initialPool", new List<string> { "a", "b", "c" });
        var popped = Enumerable.Range(0, 6).Select(_ => pool.Pop()).ToList();
        // Each round is sorted before comparing, so the order within a round may vary but each
        // item must appear exactly once per round.
        Assert.Equal(new[] { "a", "b", "c" }, popped.Take(3).OrderBy(x => x));
        Assert.Equal(new[] { "a", "b", "c" }, popped.Skip(3).OrderBy(x => x));
    }

    [Fact]
    public void ASecondTouchOfAPubDoorInTheSameFrameDoesNothing() {
        Begin();
        // Both touches come in one script before any wait, so they land in the same frame.
        Play("touch Pub1Door", "touch Pub1Door", "wait 2");
        // Two door sounds are still counted, yet only one Pub may be active afterwards and no
        // printed line may start with "error".
        Assert.Equal(2, Count("♪ door on AudioSource(Clone)"));
        Assert.Single(Engine.Objects, o => o.GetComponent<Pub>() != null && o.activeInHierarchy);
        Assert.DoesNotContain(Printed, line => line.StartsWith("error"));
    }

    [Fact]
    public void NarratorChoiceTellsTheLeastToldOptionAndListsTellEachPart() {
        NarratorClip Line(string caption) => Set(ScriptableObject.CreateInstance<NarratorClip>(), "caption", caption);
        var (a, b) = (Line("a"), Line("b"));
        var choice = Set(ScriptableObject.CreateInstance<NarratorClipsChoice>(), "choices", new NarratorClips[] { a, b });
        // Giving a one count up front makes b the least told of the two options.
        ClipStats.Inst.AddCount(a);
        var list = Set(ScriptableObject.CreateInstance<NarratorClipsList>(), "clips", new List<NarratorClips> { choice, a });
        // The list gives the choice's pick, b, first and then a, keeping its own order.
        Assert.Equal(new[] { "b", "a" }, list.ExtractClips().Select(c => c.Item2));
        // Extracting counts each tell: a rises from 1 to 2 and b from 0 to 1.
        Assert.Equal(2, ClipStats.Inst.GetCount(a));
        Assert.Equal(1, ClipStats.Inst.GetCount(b));
        // With a at 2 and b at 1, b is again the least told.
        Assert.Equal("b", choice.ExtractClips().Single().Item2);
        // A choice with no options yields an empty result.
        Assert.Empty(ScriptableObject.CreateInstance<NarratorClipsChoice>().ExtractClips());
    }

    [Fact]
    public void ASecondSingletonIsDestroyedAndTheFirstStaysRegistered() {
        var first = ClipStats.Inst;
        new GameObject("Second").AddComponent<ClipStats>();
        // Waiting lets the duplicate's start-up run before the checks.
        Play("wait 0.1");
        Assert.Null(GameObject.Find("Second"));
        Assert.Same(first, ClipStats.Inst);
    }

    [Fact]
    public void AFadeOnAnObjectWithItsOwnSpriteFadesItInOnce() {
        var sprite = new GameObject("Faded").AddComponent<SpriteRenderer>();
        // The wait of 1 second is twice the 0.5 second duration, so alpha must reach 1 to two
        // decimal places.
        Set(sprite.gameObject.AddComponent<Fade>(), "duration", 0.5f);
        Play("wait 1");
        Assert.Equal(1, sprite.color.a, 2);
    }

    [Fact]
    public void MinByPassesOverNullKeys() {
        // Key maps "x" to null and leaves every other string as its own key.
        static string Key(string s) => s == "x" ? null : s;
        Assert.Equal("a", LinqExtensions.MinBy(new[] { "x", "c", "a" }, Key));
        Assert.Equal("b", LinqExtensions.MinBy(new[] { "c", "x", "b" }, Key));
        // When every key is null, the lone element is still returned.
        Assert.Equal("x", LinqExtensions.MinBy(new[] { "x" }, Key));
        Assert.Equal(2, LinqExtensions.MinBy(new[] { 3, 2, 5 }, i => i));
        // An empty sequence gives the default value, null, instead of throwing.
        Assert.Null(LinqExtensions.MinBy(Array.Empty<string>(), Key));
    }

    [Fact]
    public void APooledAudioSourceReturnedTwiceIsAnError() {
        var source = AudioSourcePool.Inst.Rent();
        AudioSourcePool.Inst.Return(source);
        Assert.Throws<ArgumentException>(() => AudioSourcePool.Inst.Return(source));
        // The first return still counts, because the next Rent hands back the same source.
        Assert.Same(source, AudioSourcePool.Inst.Rent());
    }

    [Fact]
    public void TheBossNeverCastsTheSameAttackTwiceRunning() {
        Begin();
        var wizard = Find<MasterWizard>("FakeWizard");
        wizard.StartFight();
        var attacks = new List<int>();
        var cooldown = 0f;
        // 1800 steps of 1/60 second make 30 seconds of game time.
        for (var frame = 0; frame < 60 * 30; frame++) {
            Engine.Step(1 / 60f);
            // A cooldown higher than on the previous frame counts as a new cast, and lastAttack
            // records which attack it was.
            if (Get<float>(wizard, "cooldown") > cooldown) attacks.Add(Get<int>(wizard, "lastAttack"));
            cooldown = Get<float>(wizard, "cooldown");
        }
        Assert.True(attacks.Count > 8);
        Assert.All(attacks.Zip(attacks.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
    }

    [Fact]
    public void EachPotionEffectChangesWhatItsNameSays() {
        Begin();
        var player = PlatformingController.Inst.transform;
        Rigidbody2D[] Spells() => Engine.Objects.Where(o => o.name == "Spell(Clone)").Select(o => o.GetComponent<Rigidbody2D>()).ToArray();
        var changes = new Dictionary<Type, Func<bool>> {
            [typeof(EmbiggenEffect)] = () => player.localScale.x > 1 && GameObject.Find("Hat") != null,
            [typeof(TripleSpellEffect)] = () => Spells().Length == 3,
            [typeof(StarSpellEffect)] = () => Spells().Length == 3 && Spells().All(s => s.GetComponentInChildren<SpriteRenderer>().sprite.name == "star"),
            [typeof(MultiplierEffect)] = () => Character.Inst.GetRunSpeed(6) > 6 && Character.Inst.GetSpellCooldownTime(1) < 1,
            [typeof(RockingEffect)] = () => Camera.main.transform.localRotation.eulerAngles.z != 0,
            [typeof(BlurEffect)] = () => Camera.main.GetComponent<UniversalAdditionalCameraData>().renderPostProcessing,
            [typeof(TimeScaleEffect)] = () => Time.timeScale < 1,
            [typeof(InvertControlsEffect)] = () => PlatformingController.Inst.invert % 2 != 0 && GameObject.Find("Hat") == null,
            [typeof(FluctuatingEffect)] = () => Character.Inst.GetRunSpeed(6) != 6,
            [typeof(BouncySpellEffect)] = () => Spells().All(s => s.sharedMaterial != null && s.GetComponent<Projectile>().endureCollisions),
            [typeof(FlaccidSpellEffect)] = () => Spells().Single().gravityScale == 1
        };
        // Every effect of every potion in both pools is applied in turn, with a reset between
        // effects.
        foreach (var effect in Potions("redPotionPool").Concat(Potions("whitePotionPool")).SelectMany(p => p.PotionEffects)) {
            Character.Inst.AddEffect(effect);
            Play("click", "wait 1");
            // The type name labels a failing assertion. An effect type that is not in the map
            // throws KeyNotFoundException.
            Assert.True(changes[effect.GetType()](), effect.GetType().Name);
            Character.Inst.DisableEffects();
            // The disabled list is emptied by reflection before the 1.5 second recovery wait.
            Get<List<PotionEffect>>(Character.Inst, "disabledEffects").Clear();
            Play("wait 1.5");
            // Time scale, invert and player scale must return to their baselines before the next
            // effect is applied.
            Assert.True(Time.timeScale == 1 && PlatformingController.Inst.invert == 0 && Math.Abs(player.localScale.x - 1) < 1e-4f);
        }
    }

    [Fact]
    public void F5TakesEffectsOffAndPutsThemBackThroughOnRemoveAndOnAcquire() {
        Character.Inst.AddEffect(Engine.Objects.First(o => o.name == "TimeScaleEffect").GetComponent<PotionEffect>());
        // Adding the effect halves the time scale at once, before any frame runs.
        Assert.Equal(0.5f, Time.timeScale);
        // The first F5 press restores a time scale of 1, and the second press puts 0.5 back.
        Play("press f5", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Play("press f5", "wait 0.1");
        Assert.Equal(0.5f, Time.timeScale);
    }
}
