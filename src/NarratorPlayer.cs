/*
 * Plays narrator lines one at a time from a queue of audio, text and speaker entries. Enqueue
 * appends a clip set. Update waits until the text animation has finished and half a second of idle
 * time has passed, then plays the next line. When the queue is empty and 1.5 seconds of idle time
 * have passed, it fades the text out.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class NarratorPlayer : SingletonBehaviour<NarratorPlayer> {
    [SerializeField] private TextAnimator textAnimator;
    [SerializeField] private TextMeshPro text;
    [SerializeField] private List<Color> speakerToColor;
    private float _idleTimer = 0f;
    private readonly List<(AudioClip, string, Speaker)> _currentClips = new List<(AudioClip, string, Speaker)>();
    /// <summary>
    /// Stays true while entries are queued or text is still animating.
    /// </summary>
    public bool Playing => _currentClips.Count > 0 || !textAnimator.IsFinished;
    
    void UpdateState() {
        if (_currentClips.Count == 0) return;
        if (!textAnimator.IsFinished) return;
        // Stops any running fade-out and restores full opacity so the new line is visible.
        text.DOKill();
        text.alpha = 1;
        var (clip, curText, actor) = _currentClips[0];
        _currentClips.RemoveAt(0);
        // The Speaker value is cast to an index, so the colour list needs an entry for every
        // speaker used.
        text.color = speakerToColor[(int) actor];
        AudioSourceManager.Inst.PlaySound(clip);
        // The text animation runs for the clip's length, which keeps the text in step with the
        // audio.
        textAnimator.Begin(curText, clip.length);
    }

    private void Update() {
        if (textAnimator.IsFinished) {
            _idleTimer += Time.deltaTime;
            if (_idleTimer > 1.5f && _currentClips.Count == 0) {
                text.DOKill();
                text.DOFade(0, 1);
            } else if (_idleTimer > 0.5f && _currentClips.Count > 0) {
                UpdateState();
            }
        } else {
            // Any animating frame resets the idle timer, so the delays count from when the last
            // line finished.
            _idleTimer = 0f;
        }
    }

    public void Enqueue(NarratorClips clip) {
        if (clip == null) return;
        _currentClips.AddRange(clip.ExtractClips());
    }
}
