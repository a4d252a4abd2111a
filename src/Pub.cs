/*
 * Runs one pub visit. It registers itself as the static CurrentPub, fades in ambient sound, queues
 * greeting narration and warns once if the player idles. The offer methods set Choosing and spawn
 * an offer billboard. FinishOfferChoice clears Choosing, counts the pick and applies the chosen
 * effects, which makes ExitPub allowed. ExitPub fades out the sound, clears CurrentPub, queues the
 * exit clips and destroys the pub.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Pub : MonoBehaviour {
    [SerializeField] private GameObject offerPrefab;
    [SerializeField] private AudioSource pubSound;
    [SerializeField] private NarratorClips onEnter;
    [SerializeField] private NarratorClips idleWarnings;
    [SerializeField] private NarratorClips exitClips;
    [SerializeField] private float idleWarningTime = 10;
    private int _chosenPotions = 0;
    private float _idleTimer = 0;
    public static Pub CurrentPub { get; private set; }
    public bool Choosing { get; private set; }

    private void Awake() {
        if (CurrentPub != null) {
            Debug.LogError("CurrentPub is not null.");
        }

        CurrentPub = this;

        // Fades the ambient sound from silent to full over two seconds.
        pubSound.DOFade(1.0f, 2).From(0.0f);
    }


    private void Start() {
        NarratorPlayer.Inst.Enqueue(onEnter);
    }

    /// <summary>
    /// The timer counts only silence, because any frame with narration playing resets it; with the
    /// default of 10, the warning comes after ten quiet seconds.
    /// </summary>
    private void Update() {
        _idleTimer += Time.deltaTime;
        
        if (NarratorPlayer.Inst.Playing) {
            _idleTimer = 0;
        }
        
        if (_idleTimer > idleWarningTime) {
            _idleTimer = 0;
            // An infinite threshold makes the warning fire at most once per pub;
            // DisableIdleWarning uses the same step once the player starts choosing.
            idleWarningTime = float.PositiveInfinity;
            NarratorPlayer.Inst.Enqueue(idleWarnings);
        }
    }

    private void DisableIdleWarning() {
        idleWarningTime = float.PositiveInfinity;
    }

    public bool TalkingToBarman { get; private set; }

    public bool CanExitPub => _chosenPotions > 0;

    public void OfferChoice() {
        Choosing = true;
        TalkingToBarman = false;
        DisableIdleWarning();
        TownCamera.SpawnBillboard(offerPrefab);
    }

    public void OfferBarmanChoice() {
        Choosing = true;
        TalkingToBarman = true;
        DisableIdleWarning();
        TownCamera.SpawnBillboard(offerPrefab);
    }

    public void ExitPub() {
        if (!CanExitPub) {
            Debug.LogError("Cannot exit.");
            return;
        }

        if (CurrentPub != this) {
            Debug.LogError("CurrentPub is different.");
        }

        pubSound.DOFade(0, 1);
        CurrentPub = null;
        NarratorPlayer.Inst.Enqueue(exitClips);
        Destroy(gameObject);
    }

    /// <summary>
    /// Later effects overwrite earlier ones, so the last effect with a non-null override decides
    /// the exit narration.
    /// </summary>
    public void FinishOfferChoice(IReadOnlyList<PotionEffect> effects) {
        Choosing = false;
        _chosenPotions++;

        foreach (var effect in effects) {
            var exitOverride = effect.OverrideExitClips;
            if (exitOverride != null) {
                exitClips = exitOverride;
            }

            Character.Inst.AddEffect(effect);
        }
    }
}
