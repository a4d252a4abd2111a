// The start: builds the game's two scenes (Scenes.cs), runs the stand-in's frame loop and takes the player's keys and
// mouse as typed lines, one command a line. It holds no game logic: what happens is computed by src/.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Only wait and click step the engine. The other commands change input state or send messages at
/// once, and the game's Update sees them at the next stepped frame.
/// </summary>
public static class Host {
    const float Frame = 1 / 60f;
    /// <summary>
    /// The object last sent OnMouseEnter. Hover sends it OnMouseExit before moving on, Click sends
    /// it the mouse-down and mouse-up messages, and Start clears it.
    /// </summary>
    static GameObject hovered;

    public static void Main() {
        Start();
        string line;
        while (!Engine.Quitting && (line = Console.ReadLine()) != null) Run(line);
    }

    public static void Start() {
        Scenes.Register();
        hovered = null;
        Engine.Load(0);
    }

    public static void Run(string line) {
        // Anything after the first # is dropped and runs of spaces collapse, so "press  space #
        // jump" gives the words press and space. The second word may be missing, so name can be
        // null.
        var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        var name = words.ElementAtOrDefault(1);
        switch (words[0]) {
            case "press":
            case "hold":
            case "release":
                Key(words[0], name);
                break;
            case "mouse":
                // The number is a fraction of the rendered width, and the height is always 0:
                // "mouse 0.25" on a 1920-wide display puts the pointer at (480, 0). A word that is
                // not a number is reported and leaves the position as it was.
                if (Number(name) is float x) Mouse.current.position.value = new Vector2(x * Display.main.renderingWidth, 0);
                break;
            case "hover":
                Hover(name);
                break;
            case "click":
                Click();
                break;
            case "touch":
                Touch(name, words.ElementAtOrDefault(2) ?? "Player");
                break;
            case "hit":
                Hit(name, words.ElementAtOrDefault(2));
                break;
            case "wait":
                // Seconds become whole 1/60 s frames by rounding: "wait 1" steps 60 frames, and
                // "wait 0.005" rounds 0.3 down to none. A missing or bad number is reported and
                // waits 0, and the loop stops early once the game quits.
                for (var i = Mathf.RoundToInt((Number(name) ?? 0) / Frame); i > 0 && !Engine.Quitting; i--) Engine.Step(Frame);
                break;
            case "look":
                Look();
                break;
            default:
                Engine.Output($"unknown command: {words[0]}");
                break;
        }
    }

    static float? Number(string word) {
        if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)) return number;
        Engine.Output($"not a number: {word}");
        return null;
    }

    static GameObject Find(string name) {
        var go = name == null ? null : GameObject.Find(name);
        if (go == null) Engine.Output($"no object named {name}");
        return go;
    }

    static void Key(string action, string key) {
        // The key name picks a Keyboard field by reflection, and case matters: "space" finds
        // spaceKey, while "Space" or a missing name finds nothing and is reported.
        if (typeof(Keyboard).GetField(key + "Key")?.GetValue(Keyboard.current) is not ButtonControl button) {
            Engine.Output($"unknown key: {key}");
        } else if (action == "release") {
            button.Release();
        } else {
            // press is a tap that lets go by itself after the frame that saw it, while hold stays
            // down until a release line.
            button.Press(action == "press");
        }
    }

    static void Hover(string name) {
        var target = Find(name);
        if (target == null) return;
        // The old object gets its exit only once the new one is found, so a bad name keeps the
        // current hover. Hovering the same object again sends it exit, then enter.
        if (hovered != null) hovered.SendMessage("OnMouseExit");
        hovered = target;
        hovered.SendMessage("OnMouseEnter");
    }

    static void Click() {
        var target = hovered;
        // One frame runs between mouse-down and mouse-up, with the button pressed as a tap. With
        // nothing hovered, only the button press and the frame happen.
        Mouse.current.leftButton.Press(true);
        if (target != null) target.SendMessage("OnMouseDown");
        Engine.Step(Frame);
        if (target != null) target.SendMessage("OnMouseUp");
    }

    static void Touch(string name, string by) {
        var target = Find(name);
        var other = target == null ? null : Find(by);
        if (other == null) return;
        // The other object's first Collider2D is passed, and it is null if that object has none.
        if (target.GetComponents<Collider2D>().Any(c => c.enabled)) target.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
        else Engine.Output($"{name} has no enabled collider");
    }

    static void Hit(string name, string by) {
        var target = Find(name);
        var other = target == null ? null : Find(by);
        if (other != null) target.SendMessage("OnCollisionEnter2D", new Collision2D(other));
    }

    static void Look() {
        var camera = Camera.main;
        if (camera != null) {
            var postProcessing = camera.GetComponent<UniversalAdditionalCameraData>().renderPostProcessing ? "on" : "off";
            Engine.Output($"camera at {camera.transform.position}, tilt {camera.transform.localRotation.eulerAngles.z:0.#}°, post-processing {postProcessing}");
        }
        // Only active objects whose x scales, multiplied up the parent chain, are non-zero are
        // listed, so the wizards built at scale 0 stay out until scaled up.
        foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy && Scale(o.transform) != 0)) {
            var at = $"at {go.transform.position}";
            foreach (var sprite in go.GetComponents<SpriteRenderer>().Where(s => s.sprite != null && s.color.a > 0.01f)) {
                Engine.Output($"  {go.name}: {sprite.sprite.name}{(sprite.flipX ? " (flipped)" : "")} {at}, alpha {sprite.color.a:0.##}");
            }
            foreach (var text in go.GetComponents<TextMeshPro>().Where(t => Shown(t.text) != "" && t.alpha > 0.01f)) {
                Engine.Output($"  {go.name}: \"{Shown(text.text)}\" {at}, alpha {text.alpha:0.##}");
            }
            foreach (var sound in go.GetComponents<AudioSource>().Where(s => s.isPlaying)) {
                Engine.Output($"  ♪ {sound.resource.name} on {go.name}, volume {sound.volume:0.##}");
            }
        }
    }

    /// <summary>
    /// The root's null parent ends the recursion with 1. An object of x scale 2 under a parent of
    /// 0.5 gives 1.
    /// </summary>
    static float Scale(Transform t) => t == null ? 1 : t.localScale.x * Scale(t.parent);

    // The text as shown: rich-text tags out, and nothing after the point where the letters are still hidden.
    static string Shown(string text) => Regex.Replace(Regex.Replace(text, "<alpha=#00>.*", "", RegexOptions.Singleline), "<[^>]*>", "");
}
