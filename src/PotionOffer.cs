/*
 * Runs a potion choice. After idleWarningTime seconds without narration it queues the idle clips
 * once. Acquire hands the chosen potion's effects to the current pub, plays the drink sound and
 * exit narration, then fades out and destroys itself.
 */
using UnityEngine;

public class PotionOffer : MonoBehaviour {
    [SerializeField] private NarratorClips exitClips;
    [SerializeField] private NarratorClips idleClips;
    [SerializeField] private float idleWarningTime = 15;
    private float _idleTimer;

    private void Update() {
        _idleTimer += Time.deltaTime;
        
        if (NarratorPlayer.Inst.Playing) {
            _idleTimer = 0;
        }
        
        if (_idleTimer > idleWarningTime) {
            _idleTimer = 0;
            idleWarningTime = float.PositiveInfinity;
            NarratorPlayer.Inst.Enqueue(idleClips);
        }
    }

    public void Acquire(Potion potion) {
        // Stops any later idle warning once a potion is taken.
        idleWarningTime = float.PositiveInfinity;
        
        Pub.CurrentPub?.FinishOfferChoice(potion.PotionEffects);
        AudioSourceManager.Sfx.drinkSound.Play();

        NarratorPlayer.Inst.Enqueue(exitClips);
        
        Fade.FadeOut(this, 1);
        this.DelayedDestroy(1);
    }
}
