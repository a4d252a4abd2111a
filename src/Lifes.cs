/*
 * Tracks remaining lives as a row of mark sprites, and only the mark at the current position is
 * visible. Start hides everything, Show fades the frame in and pops the current mark, and each
 * LoseLife moves one step along the row. Reaching the last mark counts as death: it raises Died,
 * queues the lose narration and opens the score screen.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Lifes : SingletonBehaviour<Lifes> {
    [SerializeField] private SpriteRenderer main;
    [SerializeField] private SpriteRenderer[] marks;

    [SerializeField] private NarratorClips loseClips;
    
    private int _position = 0;
    public event Action Died;
    private bool _shown = false;

    /// <summary>
    /// The last mark means dead, so with four marks three hits reach index 3 and kill the player.
    /// </summary>
    public bool Dead => _position == marks.Length - 1;

    /// <summary>
    /// Alpha 0 hides the frame and all marks until Show fades them in.
    /// </summary>
    private void Start() {
        var color = Color.white;
        color.a = 0;
        main.color = color;
        foreach (var mark in marks) {
            mark.color = color;
        }
    }

    public int Position => _position;

    public void Show() {
        _shown = true;
        var seq = DOTween.Sequence();
        seq.Append(main.DOFade(1, 1f));
        // Scales down from 1.3 to 1 while fading in, giving a pop.
        seq.Append(marks[_position].transform.DOScale(1, 0.2f).From(1.3f).SetEase(Ease.InExpo));
        seq.Join(marks[_position].DOFade(1, 0.1f));
    }

    public void LoseLife() {
        if (PlatformingController.Inst.NotActive) return;
        // The damage sound plays before the dead and shown guards, so it still sounds when no life
        // is removed.
        AudioSourceManager.Sfx.takeDamageSound.Play();
        if (_position == marks.Length - 1) return;
        if (!_shown) return;
        _position += 1;
        var seq = DOTween.Sequence();
        // The previous mark fades out while the next one pops in at the same time.
        seq.Append(marks[_position - 1].DOFade(0, 0.2f));
        seq.Join(marks[_position].transform.DOScale(1, 0.2f).SetEase(Ease.InExpo).From(1.3f));
        seq.Join(marks[_position].DOFade(1, 0.1f));

        // Death handling runs only on the hit that lands on the last mark.
        if (_position != marks.Length - 1) return;
        Died?.Invoke();
        NarratorPlayer.Inst.Enqueue(loseClips);
        ScoreScreen.Inst.Show();
    }
}
