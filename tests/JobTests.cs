using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// One test a job of ../shared/JOBS.md, each played through the start's scenes.
public class JobTests : GameTest {
    [Fact]
    public void SpaceEndsTheIntroAndTheNarratorStartsTwoSecondsLater() {
        // Before space is pressed the intro is still up and the wizard's sprite is invisible.
        Play("wait 0.5");
        Assert.True(Intro.Inst.InIntro);
        Assert.Equal(0, Find<SpriteRenderer>("Visual").color.a);
        Play("press space", "wait 1.9");
        Assert.False(Intro.Inst.InIntro);
        Assert.Equal(0, Find<SpriteRenderer>("Title").color.a, 2);
        Assert.Equal(1, Find<SpriteRenderer>("Visual").color.a, 2);
        // 1.9 s after space the narrator is still silent. At 2.1 s it plays, as the two second
        // delay requires.
        Assert.False(NarratorPlayer.Inst.Playing);
        Play("wait 0.2", "press space", "wait 0.1");
        Assert.True(NarratorPlayer.Inst.Playing);
        // The intro plays the door sound once. Later tests count door sounds starting from this
        // one.
        Assert.Equal(1, Count("♪ door on AudioSource(Clone)"));
    }

    [Fact]
    public void KeysWalkTheWizardAndSpaceJumpsFromTheGround() {
        var body = Find<Rigidbody2D>("Player");
        var visual = Find<SpriteRenderer>("Visual");
        // Walking is blocked while the intro is up.
        Play("hold d", "wait 0.5");
        Assert.Equal(0, body.linearVelocity.x);
        Play("release d", "press space", "wait 1.5", "hold d", "wait 0.5");
        Assert.InRange(body.linearVelocity.x, 1, 6);
        // flipX is true when facing right.
        Assert.True(visual.flipX);
        Assert.NotEqual("walk 0", visual.sprite.name);
        Play("release d", "hold a", "wait 1");
        Assert.True(body.linearVelocity.x < 0);
        Assert.False(visual.flipX);
        // lastOnGroundTime counts up while off the ground and resets on contact.
        Assert.True(Get<float>(PlatformingController.Inst, "lastOnGroundTime") > 1);
        Play("touch Player Ground", "wait 0.1");
        Assert.True(Get<float>(PlatformingController.Inst, "lastOnGroundTime") < 0.05f);
        Assert.True(Find<AudioSource>("Player").volume > 0.5f);
        Play("release a", "hold space", "wait 0.1");
        Assert.True(body.linearVelocity.y > 5);
        Assert.Equal(1, Count("♪ jump on AudioSource(Clone)"));
        // Gravity stays at 1.5 while jump is held and goes back to 3 on release, so letting go
        // early cuts the jump short.
        Assert.Equal(1.5f, body.gravityScale);
        Play("release space", "wait 0.1");
        Assert.Equal(3f, body.gravityScale);
    }

    [Fact]
    public void ClickCastsASpellThatBreaksOnAWallOrDiesAfterItsTime() {
        Begin();
        Play("click", "wait 0.05");
        var spell = GameObject.Find("Spell(Clone)");
        Assert.True(spell.GetComponent<Rigidbody2D>().linearVelocity.x > 0);
        // Casting pushes the wizard back against the spell's direction.
        Assert.True(Find<Rigidbody2D>("Player").linearVelocity.x < 0);
        Assert.StartsWith("cast", Find<SpriteRenderer>("Visual").sprite.name);
        // A second click within 0.05 s casts nothing, so only one cast sound is counted.
        Play("click", "wait 0.05", "hit Spell(Clone) Wall", "wait 0.05");
        Assert.Equal(1, Count("♪ spell cast on AudioSource(Clone)"));
        Assert.True(spell == null);
        Assert.Equal(1, Count("♪ spell break on AudioSource(Clone)"));
        // The 0.5 s wait passes the cooldown. The spell is still there 1.9 s after the click and
        // gone by 2.1 s, so it lives about 2 s.
        Play("wait 0.5", "click", "wait 1.9");
        Assert.NotNull(GameObject.Find("Spell(Clone)"));
        Play("wait 0.2");
        Assert.Null(GameObject.Find("Spell(Clone)"));
    }

    [Fact]
    public void ThreeSpellsBreakTheObstacleAndRemoveItsNarratorTrigger() {
        Begin();
        // Read before the sign is removed along with the obstacle.
        var signClips = Get<NarratorClips>(Find<NarratorEnqueueTrigger>("Sign"), "clips");
        var obstacle = GameObject.Find("Obstacle");
        // Touching the sign twice still tells its clips only once.
        Play("touch Sign", "touch Sign");
        Cast("Obstacle");
        Cast("Obstacle");
        // After two hits one health is left, so three spells break the obstacle.
        Assert.Equal(1, obstacle.GetComponent<Damageable>().health);
        Cast("Obstacle");
        Play("wait 0.1");
        Assert.True(obstacle == null);
        Assert.Null(GameObject.Find("RockSign"));
        Assert.True(Find<ParticleSystem>("Dust").isPlaying);
        Assert.Equal(1, Count("♪ spell break on AudioSource(Clone)"));
        Assert.Equal(1, ClipStats.Inst.GetCount(signClips));
        Assert.Null(GameObject.Find("Sign"));
    }

    [Fact]
    public void QueuedLinesAreRevealedLetterByLetterInTheSpeakersColourThenFade() {
        Begin();
        var caption = Find<TextMeshPro>("Narrator");
        // At 1.2 s the first line is partly shown. The alpha tag hides the letters not yet
        // revealed.
        Play("wait 1.2");
        Assert.StartsWith("Once", caption.text);
        Assert.Contains("<alpha=#00>", caption.text);
        Assert.Equal(Color.white, caption.color);
        Assert.Equal(1, Count("♪ voice on AudioSource(Clone)"));
        Play("wait 3");
        Assert.StartsWith("Come", caption.text);
        // The second line belongs to another speaker, whose colour has a red of 0.6.
        Assert.Equal(0.6f, caption.color.r, 2);
        Play("wait 4");
        Assert.True(caption.alpha < 0.5f);
        Play("wait 10");
        var idleWarnings = Get<List<NarratorClips>>(PlatformingController.Inst, "idleWarnings");
        Assert.Single(idleWarnings);
        Assert.Equal(3, Count("♪ voice on AudioSource(Clone)"));
        Set(Get<NarratorClips>(Find<NarratorEnqueueTrigger>("Sign"), "clips"), "caption", "A sign.\nThe tower is near.");
        Play("touch Sign");
        // Waits at most 200 × 0.05 = 10 s for the new caption to begin.
        for (var i = 0; i < 200 && !caption.text.StartsWith("A s"); i++) Play("wait 0.05");
        Play("look");
        Assert.Contains(Printed, line => line.StartsWith("  Narrator: \"A s"));
        Assert.DoesNotContain(Printed, line => line.Contains("is near"));
    }

    [Fact]
    public void ADoorCrossFadesIntoAPubThatFadesItsSoundInAndGreets() {
        Begin();
        Play("touch Pub1Door", "wait 0.3");
        Assert.Equal(2, Count("♪ door on AudioSource(Clone)"));
        // At 0.3 s the fade is still running and no pub is current yet.
        Assert.True(CrossFader.Inst.InProgress);
        Assert.True(Pub.CurrentPub == null);
        Play("wait 0.5");
        var pub = Pub.CurrentPub;
        // By 0.8 s the pub is current and its sound is partway through fading in.
        Assert.InRange(pub.GetComponent<AudioSource>().volume, 0.01f, 0.9f);
        Assert.Equal(1, ClipStats.Inst.GetCount(Get<NarratorClips>(pub, "onEnter")));
        Assert.True(PlatformingController.Inst.NotActive);
        Play("touch Pub1Door");
        // Inside the pub the street's door can no longer be found.
        Assert.Equal("no object named Pub1Door", Printed.Last());
    }

    [Fact]
    public void ARegularOffersARedAndAWhitePotionAndTheRaisedOneIsDrunk() {
        Begin();
        Play("touch Pub1Door", "wait 1", "hover Regular", "click", "wait 2.1");
        Assert.Equal(1, Count("♪ pub interact on AudioSource(Clone)"));
        var view = Find<OfferView>("Offer(Clone)");
        var left = Get<DrinkHand>(view, "leftHand");
        var red = Potions("redPotionPool").Select(p => p.title).ToList();
        // Comparing the two booleans checks that exactly one of the two potions is red.
        Assert.NotEqual(red.Contains(left.potion.title), red.Contains(Get<DrinkHand>(view, "rightHand").potion.title));
        Assert.Contains(Lines("regularsTextPool"), line => Find<TextMeshPro>("OfferLine").text.StartsWith(line));
        // A click with the mouse centred drinks nothing. Moving to 0.1 raises the left hand
        // without drinking.
        Play("mouse 0.5", "click", "mouse 0.1", "wait 0.5");
        Assert.Equal(0, Count("♪ drink on AudioSource(Clone)"));
        Assert.True(left.transform.localPosition.y > 0.4f);
        Assert.Equal(1, Find<TextMeshPro>("LeftTitle").alpha, 2);
        Assert.Equal(0, Find<TextMeshPro>("RightTitle").alpha, 2);
        Play("click", "wait 2.1");
        Assert.Equal(1, Count("♪ drink on AudioSource(Clone)"));
        Assert.Equal(left.potion.PotionEffects.Count, Get<List<PotionEffect>>(Character.Inst, "effects").Count);
        Assert.Null(GameObject.Find("Offer(Clone)"));
        // The regular offers only once.
        Play("hover Regular", "click", "wait 0.5");
        Assert.Null(GameObject.Find("Offer(Clone)"));
        Play("hover Barman", "click", "wait 4.2");
        Assert.Contains(Lines("barmanTextPool"), line => Find<TextMeshPro>("OfferLine").text.StartsWith(line));
    }

    [Fact]
    public void TheBackButtonLeavesOnlyOnceAPotionIsDrunkAndNotWhileChoosing() {
        Begin();
        Play("touch Pub1Door", "wait 1");
        var pub = Pub.CurrentPub;
        var back = Find<PubBackButton>("Back");
        Play("hover Back", "click", "wait 0.5");
        // Back stays disabled until a potion is drunk.
        Assert.False(back.IsEnabled);
        Assert.Equal(0, Find<SpriteRenderer>("BackArrow").color.a, 2);
        Drink("Regular", 0.1f);
        Assert.True(back.IsEnabled);
        Assert.Equal(1, Find<SpriteRenderer>("BackArrow").color.a, 2);
        Play("hover Barman", "click", "wait 0.5");
        // Back is disabled again while the barman's offer is open.
        Assert.False(back.IsEnabled);
        Play("mouse 0.9", "wait 1", "click", "wait 2.1", "hover Back", "click", "wait 4");
        Assert.Equal(3, Count("♪ door on AudioSource(Clone)"));
        // The pub compares equal to null once it is gone, yet its fields can still be read below.
        Assert.True(pub == null);
        Assert.False(PlatformingController.Inst.NotActive);
        Assert.Equal(1, ClipStats.Inst.GetCount(Get<NarratorClips>(pub, "exitClips")));
        Play("touch Pub2Door", "wait 2");
        Assert.NotEqual(pub.gameObject.name, Pub.CurrentPub.gameObject.name);
    }

    [Fact]
    public void ADrunkPotionsEffectsGoToTheWizardAndF5TakesThemOffAndBack() {
        Begin();
        Play("touch Pub1Door", "wait 1");
        Drink("Regular", 0.1f);
        // The drunk potion is the only one whose title was printed. Single fails if none or
        // several match.
        var potion = Potions("redPotionPool").Concat(Potions("whitePotionPool")).Single(p => Printed.Contains(p.title));
        var effects = Get<List<PotionEffect>>(Character.Inst, "effects");
        Assert.Equal(potion.PotionEffects.Select(e => e.GetType()), effects.Select(e => e.GetType()));
        Assert.All(effects, e => Assert.Same(Character.Inst.transform, e.transform.parent));
        Play("press f5", "wait 0.1");
        // F5 empties the same list it later refills, so the reference taken above stays valid.
        Assert.Empty(effects);
        Play("press f5", "wait 0.1");
        Assert.Equal(potion.PotionEffects.Count, effects.Count);
    }

    [Fact]
    public void TheCameraFollowsAheadButNeverBackAndTheSkyKeepsTheFurthestPoint() {
        Begin();
        var camera = Camera.main.transform;
        var sky = Find<SpriteRenderer>("Sky").material;
        var progress = Shader.PropertyToID("_Progress");
        Play("hold d", "wait 2", "release d", "wait 2");
        // The camera leads the wizard by 3 units.
        Assert.Equal(Find<Transform>("Player").position.x + 3, camera.position.x, 0);
        var furthest = sky.GetFloat(progress);
        var cameraX = camera.position.x;
        Assert.True(furthest > 0);
        // Walking back moves neither the camera nor the sky's progress backwards.
        Play("hold a", "wait 1", "release a", "wait 0.5");
        Assert.True(camera.position.x >= cameraX);
        Assert.Equal(furthest, sky.GetFloat(progress));
    }

    [Fact]
    public void TheEndSleepsDreamsOfAFakeFightWakesAndStartsTheRealOne() {
        Begin();
        // An effect added before sleeping must be gone once asleep.
        Character.Inst.AddEffect(Engine.Objects.First(o => o.name == "EmbiggenEffect").GetComponent<PotionEffect>());
        var effects = Get<List<PotionEffect>>(Character.Inst, "effects");
        Play("touch EndSequence", "wait 1.2");
        Assert.True(EndSequence.Inst.IsAsleep);
        Assert.Equal(62, Find<Transform>("Player").position.x);
        Assert.Empty(effects);
        Play("wait 6.3");
        Assert.False(EndSequence.Inst.IsAsleep);
        // Waking multiplies run speed by 1.3: 6 → 7.8.
        Assert.Equal(6 * 1.3f, Character.Inst.GetRunSpeed(6), 3);
        Play("touch EndSequence", "wait 6");
        Assert.Equal(80, Camera.main.transform.position.x, 1);
        Assert.Null(GameObject.Find("Wall"));
        Assert.NotNull(GameObject.Find("ArenaWall"));
        Cast("FakeWizard");
        Cast("FakeWizard");
        Play("wait 12");
        Assert.Null(GameObject.Find("FakeWizard"));
        // After the dream fight the wizard is back at x 62 with two effects.
        Assert.Equal(62, Find<Transform>("Player").position.x, 0);
        Assert.Equal(2, effects.Count);
        Assert.Equal(0, Find<SpriteRenderer>("LifesBar").color.a);
        Play("touch EndSequence", "wait 5");
        Assert.Equal(1, Find<SpriteRenderer>("LifesBar").color.a, 2);
        Assert.True(Get<bool>(Find<MasterWizard>("MasterWizard"), "started"));
    }

    [Fact]
    public void TheMasterWizardAttacksTeleportsWhenHitAndIsBeaten() {
        Begin();
        ToRealFight();
        var wizard = Find<MasterWizard>("MasterWizard");
        Assert.Equal(1, Count("♪ boss music on BossMusic"));
        Assert.False(Find<AudioSource>("TownMusic").isPlaying);
        Assert.Contains("♪ boss casting on AudioSource(Clone)", Printed);
        Assert.NotNull(GameObject.Find("BossSpell(Clone)"));
        var hurt = Count("♪ boss hurt on AudioSource(Clone)");
        // Health counts 2 then 1. Each hit moves the boss away from its base position.
        for (var health = 2; health > 0; health--) {
            var from = Get<Vector3>(wizard, "basePos");
            Cast("MasterWizard");
            Play("wait 0.15");
            // Facing is shown by flipX, never by a negative scale.
            Assert.True(wizard.transform.localScale.x > 0);
            Assert.NotEqual(from.x, wizard.transform.localPosition.x);
            Play("wait 0.15");
            Assert.Equal(health, wizard.GetComponent<Damageable>().health);
            Assert.Equal(Get<int>(wizard, "facing") == -1, wizard.GetComponent<SpriteRenderer>().flipX);
        }
        Assert.Equal(hurt + 2, Count("♪ boss hurt on AudioSource(Clone)"));
        Cast("MasterWizard");
        Play("wait 0.3");
        Assert.True(wizard == null);
        Assert.True(ScoreScreen.Inst.Shown);
        Assert.Equal(1, ClipStats.Inst.GetCount(Get<NarratorClips>(wizard, "winClips")));
    }

    [Fact]
    public void EachHitAtTheRealFightCostsAMarkUntilTheLast() {
        Begin();
        // A hit before the real fight costs no mark.
        Play("click", "wait 0.1", "hit Spell(Clone) Player");
        Assert.Equal(0, Lifes.Inst.Position);
        ToRealFight();
        Play("hit BossSpell(Clone) Player", "wait 0.3");
        Assert.Equal(1, Lifes.Inst.Position);
        Assert.Equal(1, Find<SpriteRenderer>("Life1").color.a, 2);
        Assert.False(Lifes.Inst.Dead);
        Play("hit BossSpell(Clone) Player", "wait 0.3", "hit BossSpell(Clone) Player");
        // Position stops at 2, and 2 is dead.
        Assert.Equal(2, Lifes.Inst.Position);
        Assert.True(Lifes.Inst.Dead);
        Assert.Equal(3, Count("♪ damage on AudioSource(Clone)"));
        Assert.True(ScoreScreen.Inst.Shown);
        Assert.Equal(1, ClipStats.Inst.GetCount(Get<NarratorClips>(Lifes.Inst, "loseClips")));
    }

    [Fact]
    public void TheScoreScreenShowsTheMarkThenTheCreditsWhereRRestartsAndEscapeQuits() {
        Begin();
        ToRealFight();
        var character = Character.Inst;
        Play("hit BossSpell(Clone) Player", "wait 0.3", "hit BossSpell(Clone) Player", "wait 2");
        Assert.Equal(1, Find<SpriteRenderer>("ScoreMark2").color.a, 2);
        Assert.Equal(0, Find<SpriteRenderer>("ScoreMark1").color.a);
        Assert.True(Find<AudioSource>("BossMusic").volume < 0.5f);
        Play("hold d", "wait 1");
        // Walking is blocked once the score screen shows.
        Assert.Equal(0, Find<Rigidbody2D>("Player").linearVelocity.x);
        Play("release d", "wait 8");
        Assert.Contains("scene 1 loaded", Printed);
        // The character captured before the credits loaded has no effects left.
        Assert.Empty(Get<List<PotionEffect>>(character, "effects"));
        Play("press r", "wait 0.1");
        // Scene 0 was loaded once at start and again by R.
        Assert.Equal(2, Count("scene 0 loaded"));
        Assert.True(Intro.Inst.InIntro);
        // Loads the credits directly to try escape there.
        Engine.Load(1);
        Play("press escape", "wait 0.1");
        Assert.True(Engine.Quitting);
    }

    [Fact]
    public void TownMusicFadesInAndEachSoundPlaysOnAPooledSource() {
        var town = Find<AudioSource>("TownMusic");
        Play("wait 0.5");
        Assert.True(town.isPlaying);
        // Half a second in, the town music is fading in. It settles at 0.6.
        Assert.InRange(town.volume, 0.05f, 0.55f);
        Play("wait 1", "press space", "wait 1");
        Assert.Equal(0.6f, town.volume, 2);
        // One idle source is pooled. The cast rents it, leaving the stack empty and still only one
        // child.
        Assert.Single(Get<Stack<AudioSource>>(AudioSourcePool.Inst, "_audioSources"));
        Play("click", "wait 0.1");
        Assert.Equal(1, Count("♪ spell cast on AudioSource(Clone)"));
        Assert.Equal(1, AudioSourcePool.Inst.transform.childCount);
        Assert.Empty(Get<Stack<AudioSource>>(AudioSourcePool.Inst, "_audioSources"));
    }

    [Fact]
    public void PubButtonsHighlightGrowAndShakeAndIdleAnimationsMove() {
        Begin();
        Play("touch Pub1Door", "wait 3", "hover Regular", "wait 1");
        Assert.Equal(1, Find<SpriteRenderer>("RegularGlow").color.a, 2);
        Assert.Equal(1.1f, Find<Transform>("Regular").localScale.x, 2);
        var smoke = Find<Transform>("Smoke").localPosition;
        var lamp = Find<Transform>("Lamp").localScale;
        Play("hover Barman", "click", "wait 0.1");
        // Clicking shakes the barman's body, and the regular's glow fades once it is no longer
        // hovered.
        Assert.NotEqual(1, Find<Transform>("BarmanBody").localScale.x, 2);
        Assert.InRange(Find<SpriteRenderer>("RegularGlow").color.a, 0.1f, 0.6f);
        Play("wait 0.5");
        Assert.Equal(1, Find<Transform>("BarmanBody").localScale.x, 3);
        Assert.Equal(1, Find<Transform>("Regular").localScale.x, 2);
        Assert.NotEqual(smoke, Find<Transform>("Smoke").localPosition);
        Assert.NotEqual(lamp, Find<Transform>("Lamp").localScale);
    }
}
