/*
 * Runs the title intro. On Start the platforming view is made fully transparent. The first Space
 * press ends the intro, plays the door sound and fades this view out and the platforming view in
 * over 1.5 s; two seconds later it queues the start narration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class Intro : SingletonBehaviour<Intro>
{
    [SerializeField] private NarratorClips startClips;
    
    public bool InIntro { get; private set; } = true;
    
    private void Start()
    {
        Fade.MakeSeethrough(PlatformingController.Inst);
    }

    private IEnumerator Narrator()
    {
        yield return new WaitForSeconds(2);
        NarratorPlayer.Inst.Enqueue(startClips);
    }

    private void Update()
    {
        // InIntro turns false on the first press, so later presses do nothing and the transition
        // runs only once.
        if (Keyboard.current.spaceKey.wasPressedThisFrame && InIntro)
        {
            InIntro = false;
            AudioSourceManager.Sfx.openDoorSound.Play();
            Fade.FadeOut(this, 1.5f);
            Fade.FadeIn(PlatformingController.Inst, 1.5f);
            StartCoroutine(Narrator());
        }
    }
}
