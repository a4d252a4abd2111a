/*
 * Plays two music tracks. Start begins the regular track, which fades in from silence. BeginBoss
 * stops it and starts the boss track at full target volume, and FadeOut fades both tracks to
 * silence.
 */
using DG.Tweening;
using UnityEngine;

public class MusicSystem : SingletonBehaviour<MusicSystem> {
    [SerializeField] private AudioSource boss;
    [SerializeField] private AudioSource bass;
    [SerializeField] private float fadeOutTime = 2f;
    [SerializeField] private float fadeInTime = 1f;
    [SerializeField] private float targetVolume = 0.6f;
    private void Start() {
        BeginRegular();
    }
    
    public void FadeOut() {
        boss.DOFade(0, fadeOutTime);
        bass.DOFade(0, fadeOutTime);
    }

    public void BeginRegular() {
        bass.Stop();
        bass.Stop();
        // Restarts from the beginning at zero volume, then fades up to targetVolume over
        // fadeInTime seconds.
        bass.volume = 0;
        bass.time = 0;
        bass.Play();
        bass.DOFade(targetVolume, fadeInTime);
    }

    public void BeginBoss() {
        boss.Stop();
        bass.Stop();
        // The boss track starts at target volume immediately, with no fade.
        boss.volume = targetVolume;
        boss.time = 0;
        boss.Play();
    }
}
