/*
 * Drives the closing sequence from trigger entries: the first sends the player into a dream, the
 * second starts a staged fight and the third a real one. Coroutines fade the screen, move the
 * player to wakeUpPos, queue narrator clips and toggle the player's effects, while IsAsleep is
 * held true over each transition. WakeUp is called from outside to end the dream and re-arm the
 * fight trigger.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class EndSequence : SingletonBehaviour<EndSequence>
{
    [Header("References")]
    [SerializeField] private Transform wakeUpPos;
    [SerializeField] private Collider2D sleepTrigger;
    [SerializeField] private Collider2D fightTrigger;
    [SerializeField] private Transform playerCharacter;
    
    [Header("Settings")]
    [SerializeField] private UnityEvent resetFight;
    [SerializeField] private UnityEvent startFight;
    [SerializeField] private UnityEvent startFakeFight;
    [SerializeField] private NarratorClips postDreamClips;
    [SerializeField] private NarratorClips encounterClips;

    [SerializeField] private PotionEffect speedEffect;
    
    [Header("Runtime variables")]
    [SerializeField] private int triggered;
    [SerializeField] private NarratorClips dreamSequence;
    [SerializeField] private NarratorClips dreamBreakSequence;

    public bool IsAsleep { get; private set; }

    private void OnTriggerEnter2D(Collider2D other)
    {
        ++triggered;
        print("TRIGGERED");
        if (triggered == 1)
        {
            StartCoroutine(GoToSleep());
        }
        if (triggered == 2)
        {
            // Turned off here, and WakeUpRoutine enables it again inside its fade callback.
            fightTrigger.enabled = false;
            StartCoroutine(FightRoutine(startFakeFight));
        }
        if (triggered == 3)
        {
            Lifes.Inst.Show();
            fightTrigger.enabled = false;
            NarratorPlayer.Inst.Enqueue(encounterClips);
            StartCoroutine(FightRoutine(startFight));
        }
    }

    private IEnumerator FightRoutine(UnityEvent fight)
    {
        // The event is invoked twice: first with IsAsleep true, then again with IsAsleep false
        // after at least two seconds and once the narrator has stopped.
        IsAsleep = true;
        fight.Invoke();
        yield return new WaitForSeconds(2);
        yield return new WaitUntil(() => !NarratorPlayer.Inst.Playing);
        IsAsleep = false;
        fight.Invoke();
    }

    public void WakeUp()
    {
        StartCoroutine(WakeUpRoutine());
    }

    private IEnumerator WakeUpRoutine()
    {
        NarratorPlayer.Inst.Enqueue(dreamBreakSequence);
        yield return new WaitForSeconds(2);
        yield return new WaitUntil(() => !NarratorPlayer.Inst.Playing);
        // Held true through the fade and for four seconds after it starts, then released.
        IsAsleep = true;
        CrossFader.Inst.CrossFade(() =>
        {
            fightTrigger.enabled = true;
            playerCharacter.localPosition = wakeUpPos.position;
            TownCamera.Inst.UnFixPosition();
            TownCamera.Inst.SkipLerp();
            Character.Inst.ReenableEffects();
            NarratorPlayer.Inst.Enqueue(postDreamClips);
        }, 1.0f, 3.0f);
        yield return new WaitForSeconds(4);
        IsAsleep = false;
    }

    private IEnumerator GoToSleep()
    {
        sleepTrigger.enabled = false;
        IsAsleep = true;
        CrossFader.Inst.CrossFade(() =>
        {
            playerCharacter.localPosition = wakeUpPos.position;
            TownCamera.Inst.UnFixPosition();
            TownCamera.Inst.SkipLerp();
            NarratorPlayer.Inst.Enqueue(dreamSequence);
            Character.Inst.DisableEffects();
        }, 2, 0);
        // The speed effect is added only when IsAsleep is released, seven seconds after the fade
        // starts.
        yield return new WaitForSeconds(7);
        IsAsleep = false;
        Character.Inst.AddEffect(speedEffect);
    }
}
