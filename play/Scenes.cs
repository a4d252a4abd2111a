// The game's two scenes, built in code from its own classes as Unity's loader builds them from the scene files: each
// serialized field that the code reads is set by name. Art is blank named sprites; sounds are clips of a set length.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Effects;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Register maps scene index 0 to Town and 1 to Credits, and Host.Start loads index 0. Town builds
/// objects in order and wires later ones to earlier ones through Set, so objects made late, like
/// the EndSequence, get hooked in after the wizards exist. Add and Set return what they were given,
/// so calls nest inside each other's field lists.
/// </summary>
public static class Scenes {
    public static void Register() {
        Engine.Scenes[0] = Town;
        Engine.Scenes[1] = Credits;
    }

    static void Town() {
        var prefabs = Make("Prefabs");
        // Everything parented here stays inactive in the hierarchy: spells, the offer, the pubs,
        // the pooled AudioSource and every potion effect are templates, and Look never lists them.
        prefabs.SetActive(false);

        // The camera stands at (0, 1, -10). The fader, wall, sky, intro, narrator, lives and score
        // are its children, so they move with it.
        var camera = Make("Main Camera", null, 0, 1, -10);
        Add<Camera>(camera);
        Add<UniversalAdditionalCameraData>(camera);
        var fader = Sprite("CrossFader", camera.transform);
        Add<CrossFader>(fader.gameObject, "spriteRenderer", fader, "crossFadeTime", 1f);
        // This invisible wall sits 9 units left of the camera and travels with it. TownCamera gets
        // it as invisibleWallNormal.
        var wall = Make("Wall", camera.transform, -9);
        Add<BoxCollider2D>(wall);
        var sky = Sprite("Sky", camera.transform, 0, 0, 20);
        // The sky's two markers are world objects at x 0 and x 100, not children of the camera.
        Add<SkyView>(sky.gameObject, "startMarker", Make("SkyStart").transform, "endMarker", Make("SkyEnd", null, 100).transform,
            "skyRenderer", sky, "lastGradient", 3);

        var player = Make("Player");
        var body = Add<Rigidbody2D>(player);
        Add<BoxCollider2D>(player);
        var footsteps = Add<AudioSource>(player, "resource", Sound("footsteps", 1), "playOnAwake", true, "loop", true);
        // The visual starts on "walk 0", the first of the four walk frames passed to the
        // controller below.
        var visual = Sprite("Visual", player.transform, art: "walk 0");
        var hat = Sprite("Hat", player.transform, 0, 1);
        Add<CharacterAddition>(hat.gameObject, "title", "hat");
        // The hat starts inactive. Its title "hat" is the name that the Giant's Ale effect lists
        // to enable and the Topsy Tonic effect lists to disable.
        hat.gameObject.SetActive(false);
        var spell = Make("Spell", prefabs.transform);
        Add<BoxCollider2D>(spell);
        Add<Projectile>(spell, "killAfter", 2f);
        Sprite("SpellSprite", spell.transform);
        // spellPrefab is the Rigidbody2D added to Spell right here with gravityScale 0, so gravity
        // does not pull the spell. The looping footsteps source made above is passed in as
        // audioSource.
        var controller = Add<PlatformingController>(player, "rb", body, "visualParent", visual.transform, "sr", visual,
            "runSpeed", 6f, "acceleration", 40f, "deceleration", 8f, "jumpVector", new Vector2(0, 10), "normalGravityMult", 3f,
            "jumpGravityMult", 1.5f, "coyoteTime", 0.1f, "spellCooldownTime", 0.5f, "spellKnockBack", new Vector2(-3, 0),
            "spellPrefab", Add<Rigidbody2D>(spell, "gravityScale", 0f), "spellScale", 1f, "spellVelocity", new Vector2(12, 0),
            "walkSprites", Frames("walk"), "castSprites", Frames("cast"), "animSpeed", 0.5f, "audioSource", footsteps,
            "idleWarnings", new[] { Line("The wizard stood still, as wizards do when they forget why they came."), Line("Hurry up!", Speaker.GrandWizard) });
        Add<Character>(player);
        // The player's Damageable sends each hit to the controller's OnHit.
        Add<Damageable>(player, "health", 99, "onHit", Event(controller.OnHit), "delete", false);
        Add<BoxCollider2D>(Make("Ground", null, 0, -1));

        var intro = Make("Intro", camera.transform);
        Add<Intro>(intro, "startClips", Lines(Line("Once upon a time, a young wizard came to town."), Line("Come to my tower, boy.", Speaker.GrandWizard)));
        Sprite("Title", intro.transform, 0, 2);
        Add<TextMeshPro>(Make("IntroText", intro.transform, 0, -2), "text", "Press Space");

        var source = Make("AudioSource", prefabs.transform);
        Add<AudioSource>(source);
        // Sfx wraps each clip in a Clip object. The number is the clip's length in seconds.
        var sfx = Set(ScriptableObject.CreateInstance<PlayerGameAudio>(), "jumpSound", Sfx("jump", 0.3f), "spellCastSound", Sfx("spell cast", 0.4f),
            "takeDamageSound", Sfx("damage", 0.5f), "openDoorSound", Sfx("door", 0.8f), "drinkSound", Sfx("drink", 1),
            "projectileBreakSound", Sfx("spell break", 0.3f), "bossHurtSound", Sfx("boss hurt", 0.5f), "bossCasting", Sfx("boss casting", 0.6f),
            "pubInteractSound", Sfx("pub interact", 0.3f));
        var audio = Make("Audio");
        Add<AudioSourceManager>(audio, "sfx", sfx);
        // The pool gets the AudioSource under the inactive Prefabs object as its template.
        Add<AudioSourcePool>(audio, "audioSourcePrefab", source.GetComponent<AudioSource>());

        var narrator = Make("Narrator", camera.transform, 0, -3);
        var caption = Add<TextMeshPro>(narrator);
        var animator = Add<TextAnimator>(narrator, "target", caption);
        // speakerToColor holds two colors, white first, then a purple.
        Add<NarratorPlayer>(narrator, "textAnimator", animator, "text", caption, "speakerToColor", new[] { Color.white, new Color(0.6f, 0.3f, 1) });
        Add<ClipStats>(narrator);

        var music = Make("Music");
        // Both tracks are 60-second looping sources, each on its own child object of Music.
        Add<MusicSystem>(music, "bass", Add<AudioSource>(Make("TownMusic", music.transform), "resource", Sound("town music", 60), "loop", true),
            "boss", Add<AudioSource>(Make("BossMusic", music.transform), "resource", Sound("boss music", 60), "loop", true));

        var lifes = Make("Lifes", camera.transform, -7, 4);
        // Marks makes three life sprites, Life0 to Life2, one unit apart under the bar.
        Add<Lifes>(lifes, "main", Sprite("LifesBar", lifes.transform), "marks", Marks("Life", lifes.transform),
            "loseClips", Line("The Master Wizard laughed. The young wizard went home."));
        var score = Make("ScoreScreen", camera.transform);
        Add<ScoreScreen>(score, "main", Sprite("Score", score.transform), "marks", Marks("ScoreMark", score.transform));

        Add<PubEnterTrigger>(Trigger("Pub1Door", 10));
        Add<NarratorEnqueueTrigger>(Trigger("Sign", 15), "clips", Line("A sign: the Master Wizard lives at the end of the street."));
        Add<PubEnterTrigger>(Trigger("Pub2Door", 20));
        // The sign's trigger at x 31 is also handed to the rock's DestroyObstacleController as
        // narratorTrigger.
        var rockSign = Trigger("RockSign", 31);
        Add<NarratorEnqueueTrigger>(rockSign, "clips", Line("A rock blocks the way. A spell might break it."));
        var obstacle = Sprite("Obstacle", null, 30).gameObject;
        Add<BoxCollider2D>(obstacle);
        var breaker = Add<DestroyObstacleController>(obstacle, "narratorTrigger", rockSign, "particleSystem", Add<ParticleSystem>(Make("Dust", null, 30)));
        // The rock starts with health 3, and its onDeath calls breaker.OnDeath.
        Add<Damageable>(obstacle, "health", 3, "onDeath", Event(breaker.OnDeath));

        var arenaWall = Make("ArenaWall", null, 71);
        Add<BoxCollider2D>(arenaWall);
        // The arena wall at x 71 starts inactive. TownCamera holds it as invisibleWallFixed.
        arenaWall.SetActive(false);
        // ArenaView at (80, 1, -10) keeps the camera's starting height and depth and is centred on
        // the wizards' base at x 80.
        var townCamera = Add<TownCamera>(camera, "playerCharacter", player.transform, "invisibleWallNormal", wall, "invisibleWallFixed", arenaWall,
            "fixedPosition", Make("ArenaView", null, 80, 1, -10).transform, "lookAhead", 3f, "interpolationSpeed", 4f,
            "fixCameraInterpolationTime", 1f, "rockingFrequency", 0.5f);
        var bossSpell = Make("BossSpell", prefabs.transform);
        Add<BoxCollider2D>(bossSpell);
        Add<Projectile>(bossSpell, "killAfter", 4f);
        Sprite("BossSpellSprite", bossSpell.transform);
        var bossSpellBody = Add<Rigidbody2D>(bossSpell, "gravityScale", 0f);
        // Both wizards fire the same BossSpell body. The fake gets health 2, and the real one gets
        // health 3.
        var fake = Wizard("FakeWizard", bossSpellBody, 2, false);
        var real = Wizard("MasterWizard", bossSpellBody, 3, true);
        var end = Make("EndSequence", null, 60);
        // sleepTrigger and fightTrigger are two separate BoxCollider2D components on the one
        // EndSequence object at x 60. Each start event adds the camera's FixPosition as a listener
        // before the wizard's StartFight.
        var sequence = Add<EndSequence>(end, "wakeUpPos", Make("WakeUp", null, 62).transform, "sleepTrigger", Add<BoxCollider2D>(end),
            "fightTrigger", Add<BoxCollider2D>(end), "playerCharacter", player.transform,
            "startFight", Event(townCamera.FixPosition, real.StartFight), "startFakeFight", Event(townCamera.FixPosition, fake.StartFight),
            "speedEffect", Effect<MultiplierEffect>(prefabs, "runSpeedMult", 1.3f),
            "dreamSequence", Lines(Line("The wizard yawned and lay down in the street."), Line("In his dream, the Master Wizard was waiting.")),
            "dreamBreakSequence", Line("The dream broke like a soap bubble."),
            "postDreamClips", Line("He woke up where he had fallen asleep. The tower was close."),
            "encounterClips", Line("So you have come at last.", Speaker.GrandWizard));
        // These events are set only here because the fake's onDeath must call sequence.WakeUp.
        // Wizard created both Damageables without any events.
        Set(fake.GetComponent<Damageable>(), "onHit", Event(fake.GetHit), "onDeath", Event(sequence.WakeUp));
        Set(real.GetComponent<Damageable>(), "onHit", Event(real.GetHit), "onDeath", Event(real.Beaten, real.Hide));
        Set(real, "winClips", Line("The Master Wizard fell. The town was free."));

        // The offer template sits under Prefabs at y -1, with its line of text 3 units above it.
        var offer = Make("Offer", prefabs.transform, 0, -1);
        var offerText = Add<TextMeshPro>(Make("OfferLine", offer.transform, 0, 3));
        var offerAnimator = Add<TextAnimator>(offer, "target", offerText);
        Add<Fade>(offer, "duration", 0.5f);
        // The same PotionOffer is handed to OfferView on the next line.
        var potionOffer = Add<PotionOffer>(offer, "exitClips", Line("The potion burned all the way down."), "idleClips", Line("Pick one. Left or right?"));
        // The hands go at x -3 and x 3 within the offer.
        Add<OfferView>(offer, "offer", potionOffer, "textAnimator", offerAnimator, "leftHand", Hand("Left", offer, -3), "rightHand", Hand("Right", offer, 3));
        // A single Choice of two exit lines is shared by both pubs.
        var pubExit = Choice(Line("Back to the street."), Line("The fresh air hit him like a spell."));
        var pubs = new[] {
            Pub("CrookedCauldron", prefabs, offer, "The Crooked Cauldron was full of old wizards.", pubExit),
            Pub("SleepyDragon", prefabs, offer, "The Sleepy Dragon smelled of smoke and ale.", pubExit)
        };

        // The second Drink argument is the number of label overlays. Star Shooter gets one overlay
        // sprite, "Star Shooter label 0", and Wobbly Wine gets labels 0 and 1.
        var red = new[] {
            Drink("Giant's Ale", 0, Effect<EmbiggenEffect>(prefabs, "scale", 1.5f, "visualAdditionsToEnable", new[] { "hat" })),
            Drink("Star Shooter", 1, Effect<TripleSpellEffect>(prefabs, "spread", 15f), Effect<StarSpellEffect>(prefabs, "starSprite", Art("star"))),
            Drink("Swift Stout", 0, Effect<MultiplierEffect>(prefabs, "runSpeedMult", 1.5f, "accelerationMult", 1.5f, "spellCooldownMult", 0.5f,
                "jumpStrengthMult", new Vector2(1, 1.3f), "spellKnockBackMult", new Vector2(2, 2)), Effect<RockingEffect>(prefabs, "amplitude", 4f))
        };
        var white = new[] {
            Drink("Cloud Gin", 1, Effect<BlurEffect>(prefabs), Effect<TimeScaleEffect>(prefabs, "timeScale", 0.5f)),
            Drink("Topsy Tonic", 0, Effect<InvertControlsEffect>(prefabs, "visualAdditionsToDisable", new[] { "hat" },
                "overrideExitClips", Line("The street was upside down, or he was."))),
            Drink("Wobbly Wine", 2, Effect<FluctuatingEffect>(prefabs, "speedMult", 0.5f, "frequency", 0.5f),
                Effect<BouncySpellEffect>(prefabs, "bouncy", new PhysicsMaterial2D { name = "bouncy" }), Effect<FlaccidSpellEffect>(prefabs, "gravityScale", 1f))
        };
        // Set fills these plain pool objects as well. When a pool field's type does not accept the
        // array given, Convert copies the items into a new collection of that type.
        Add<ContentPools>(Make("ContentPools"), "pubPool", Set(new ContentPool<Pub>(), "initialPool", pubs),
            "redPotionPool", Set(new ContentPoolS<Potion>(), "initialPool", red), "whitePotionPool", Set(new ContentPoolS<Potion>(), "initialPool", white),
            "barmanTextPool", Set(new ContentPoolS<string>(), "initialPool", new[] { "On the house, lad.", "Strongest I've got." }),
            "regularsTextPool", Set(new ContentPoolS<string>(), "initialPool", new[] { "Try one of these!", "This one changed my life." }));
    }

    static void Credits() {
        var credits = Make("Credits");
        Add<CreditsController>(credits);
        Add<TextMeshPro>(credits, "text", "Thanks for playing. R plays again, Escape quits.");
    }

    static GameObject Pub(string name, GameObject prefabs, GameObject offer, string greeting, NarratorClips exitClips) {
        // Pubs are templates under Prefabs at z 1, and their backgrounds sit one unit deeper
        // still.
        var pub = Make(name, prefabs.transform, 0, 0, 1);
        // Each pub's chatter is its own 30-second looping source, named after the pub.
        var sound = Add<AudioSource>(pub, "resource", Sound(name + " chatter", 30), "playOnAwake", true, "loop", true);
        Add<Pub>(pub, "offerPrefab", offer, "pubSound", sound, "onEnter", Line(greeting), "exitClips", exitClips,
            "idleWarnings", Line("Talk to someone. They don't bite.", Speaker.GrandWizard));
        var background = Make("Background", pub.transform, 0, 0, 1);
        Add<Fade>(background, "duration", 1f);
        Sprite(name, background.transform);
        Add<IdleScaleAnimation>(Sprite("Lamp", background.transform, 0, 4).gameObject, "strength", 0.05f);
        Add<IdleOffsetAnimation>(Sprite("Smoke", Make("Chimney", background.transform, 2, 4).transform).gameObject, "period", 2f, "strength", new Vector3(0, 0.1f));
        Person<PubPerson>("Regular", pub, -3);
        Person<BarmanPubPerson>("Barman", pub, 3);
        // Back sits at (-6, 3). Its arrow starts fully transparent, and the button's enableChanged
        // drives the arrow's HoverImage.
        var back = Person<PubBackButton>("Back", pub, -6, 3);
        var arrow = Sprite("BackArrow", back.transform, 0, 0, 0, alpha: 0);
        Set(back, "enableChanged", Event(Add<HoverImage>(arrow.gameObject, "sr", arrow, "lerpSpeed", 10f).Set));
        return pub;
    }

    // A button as the pubs have them: its highlight shows on hover, it grows on hover and shakes when pressed.
    static T Person<T>(string name, GameObject pub, float x, float y = 0) where T : Button {
        // The collider lets the button be hovered and clicked. ClickScaler sits on the Body
        // sprite, the Glow sprite starts at alpha 0, and hoverChanged adds highlight.Set before
        // scaler.Hover.
        var go = Make(name, pub.transform, x, y);
        Add<BoxCollider2D>(go);
        var shake = Add<ClickScaler>(Sprite(name + "Body", go.transform).gameObject, "strength", 0.2f, "duration", 0.3f, "vibrato", 4);
        var glow = Sprite(name + "Glow", go.transform, alpha: 0);
        var highlight = Add<HoverImage>(glow.gameObject, "sr", glow, "lerpSpeed", 10f);
        var scaler = Add<HoverScaler>(go, "scale", 1.1f, "lerpSpeed", 10f);
        return Add<T>(go, "hoverChanged", Event(highlight.Set, scaler.Hover), "pressed", Event(shake.Hover));
    }

    static DrinkHand Hand(string side, GameObject offer, float x) {
        // Each hand sits inside a Side object placed at x, so the hand's own position stays local
        // to its side.
        var hand = Make(side + "Hand", Make(side + "Side", offer.transform, x).transform);
        var overlay = Sprite(side + "Overlay", hand.transform);
        // The overlay starts with no sprite, which also keeps Look from listing it.
        overlay.sprite = null;
        return Add<DrinkHand>(hand, "baseSprite", Sprite(side + "Potion", hand.transform), "overlaySprite", overlay,
            "shadowScaler", Sprite(side + "Shadow", hand.transform, 0, -1).transform, "text", Add<TextMeshPro>(Make(side + "Title", hand.transform, 0, 2)),
            "deviation", 0.5f, "shadowDeviation", 0.3f);
    }

    static MasterWizard Wizard(string name, Rigidbody2D spell, int health, bool real) {
        var sprite = Sprite(name, null, 80, 1, art: name + " idle");
        var go = sprite.gameObject;
        // Scale 0 keeps both wizards out of Look until something scales them up.
        go.transform.localScale = Vector3.one * 0;
        Add<BoxCollider2D>(go);
        // waveCounts and attackCooldowns have health + 1 entries, indexed by h. For health 3,
        // waveCounts is 4, 3, 2, 1 and attackCooldowns is 1, 1.5, 2, 2.5; for health 2, they are
        // 3, 2, 1 and 1, 1.5, 2. positions and facings pair up by index. delete is true only for
        // the fake.
        return Add<MasterWizard>(go, "damageable", Add<Damageable>(go, "health", health, "delete", !real), "projectilePrefab", spell,
            "positions", new[] { new Vector3(76, 1), new Vector3(80, 3), new Vector3(84, 1) }, "facings", new[] { 1, -1, -1 },
            "waveCounts", Enumerable.Range(0, health + 1).Select(h => 1 + health - h).ToArray(),
            "attackCooldowns", Enumerable.Range(0, health + 1).Select(h => 1 + h * 0.5f).ToArray(), "sr", sprite,
            "castingSprite", Art(name + " casting"), "idleSprite", Art(name + " idle"), "waveCooldownTime", 0.5f, "teleportCooldownTime", 1f,
            "radialAttackCount", 8, "horizontalAttackSpacing", 1.5f, "verticalAttackSpacing", 1.5f, "floatAmplitude", 0.3f,
            "floatFrequency", 0.5f, "projectileSpeed", 5f, "ceilingCenter", new Vector3(80, 8), "basePos", new Vector3(80, 1), "real", real);
    }

    /// <summary>
    /// Each effect is its own object under Prefabs, named after its type, so the two
    /// MultiplierEffect objects share a name.
    /// </summary>
    static PotionEffect Effect<T>(GameObject prefabs, params object[] fields) where T : PotionEffect =>
        Add<T>(Make(typeof(T).Name, prefabs.transform), fields);

    /// <summary>
    /// The bottle art is named after the title plus " bottle".
    /// </summary>
    static Potion Drink(string title, int overlays, params PotionEffect[] effects) =>
        Set(ScriptableObject.CreateInstance<Potion>(), "title", title, "potionEffects", effects, "baseSprite", Art(title + " bottle"),
            "overlays", Enumerable.Range(0, overlays).Select(i => Art($"{title} label {i}")).ToArray());

    /// <summary>
    /// The voice clip lasts 0.5 s plus 0.04 s for each character of the caption: "Hurry up!" has 9
    /// characters, giving 0.86 s.
    /// </summary>
    static NarratorClip Line(string caption, Speaker actor = Speaker.Narrator) =>
        Set(ScriptableObject.CreateInstance<NarratorClip>(), "clip", Sound("voice", 0.5f + caption.Length * 0.04f), "caption", caption, "actor", actor);

    static NarratorClipsList Lines(params NarratorClips[] clips) => Set(ScriptableObject.CreateInstance<NarratorClipsList>(), "clips", clips);

    static NarratorClipsChoice Choice(params NarratorClips[] choices) => Set(ScriptableObject.CreateInstance<NarratorClipsChoice>(), "choices", choices);

    /// <summary>
    /// The parent is set before the position, so x, y and z are relative to the parent. With no
    /// parent, they are world coordinates.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Trigger(string name, float x) {
        var go = Make(name, null, x);
        Add<BoxCollider2D>(go);
        return go;
    }

    /// <summary>
    /// The art name defaults to the object's name. The color is white with the given alpha.
    /// </summary>
    static SpriteRenderer Sprite(string name, Transform parent, float x = 0, float y = 0, float z = 0, string art = null, float alpha = 1) =>
        Add<SpriteRenderer>(Make(name, parent, x, y, z), "sprite", Art(art ?? name), "color", new Color(1, 1, 1, alpha));

    static SpriteRenderer[] Marks(string name, Transform parent) =>
        Enumerable.Range(0, 3).Select(i => Sprite(name + i, Make(name + "Holder" + i, parent, i).transform)).ToArray();

    /// <summary>
    /// A blank sprite that carries only a name, which is what Look prints.
    /// </summary>
    static Sprite Art(string name) => new() { name = name };

    static Sprite[] Frames(string name) => Enumerable.Range(0, 4).Select(i => Art($"{name} {i}")).ToArray();

    /// <summary>
    /// One channel at 1000 samples a second, so the sample count is the length in milliseconds,
    /// truncated.
    /// </summary>
    static AudioClip Sound(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    static Clip Sfx(string name, float seconds) => Set(new Clip(), "clip", Sound(name, seconds));

    /// <summary>
    /// Each call is added as a runtime listener. The bool overload below does the same for events
    /// that pass a flag.
    /// </summary>
    static UnityEvent Event(params UnityAction[] calls) {
        var unityEvent = new UnityEvent();
        foreach (var call in calls) unityEvent.AddListener(call);
        return unityEvent;
    }

    static UnityEvent<bool> Event(params UnityAction<bool>[] calls) {
        var unityEvent = new UnityEvent<bool>();
        foreach (var call in calls) unityEvent.AddListener(call);
        return unityEvent;
    }

    /// <summary>
    /// Add returns the new component, so a call can sit inside another call's field list.
    /// </summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component => Set(go.AddComponent<T>(), fields);

    // Sets fields by name, private ones of base classes too, as the loader does: pairs of a name and a value.
    internal static T Set<T>(T target, params object[] fields) {
        // Arguments come in name, value pairs. The field is looked up on the object's runtime
        // type, so a field declared on a base class is found too.
        for (var i = 0; i < fields.Length; i += 2) {
            var field = Field(target.GetType(), (string)fields[i]);
            field.SetValue(target, Convert(fields[i + 1], field.FieldType));
        }
        return target;
    }

    /// <summary>
    /// The lookup climbs BaseType one class at a time. A name that no class declares reaches the
    /// null base of object and throws.
    /// </summary>
    internal static FieldInfo Field(Type type, string name) =>
        type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);

    /// <summary>
    /// An assignable value passes unchanged, and other scalars go through ChangeType, so an int 99
    /// becomes 99f for a float field. A list given for a field of another collection type is copied
    /// item by item into a new instance of that type.
    /// </summary>
    static object Convert(object value, Type type) {
        if (type.IsInstanceOfType(value)) return value;
        if (value is not IList items) return System.Convert.ChangeType(value, type);
        var list = (IList)Activator.CreateInstance(type);
        foreach (var item in items) list.Add(item);
        return list;
    }
}
