/*
 * Hides scene changes behind a full-screen sprite. CrossFade fades it in over half the duration,
 * optionally holds, runs the switch action while the screen is covered, then fades out over the
 * other half. InProgress stays true from the start until the fade-out ends.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CrossFader : SingletonBehaviour<CrossFader>
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private float crossFadeTime;

    public bool InProgress { get; private set; }

    public void CrossFade(Action switchAction, float duration = 0, float keepTime = 0)
    {
        // A zero or negative duration falls back to crossFadeTime. For example, duration 0 with
        // crossFadeTime 1 gives 0.5 s in and 0.5 s out.
        if (duration <= 0f)
        {
            duration = crossFadeTime;
        }

        InProgress = true;
        var sequence = DOTween.Sequence();
        sequence.Append(spriteRenderer.DOFade(1f, duration / 2f));
        if (keepTime > 0f)
        {
            sequence.AppendInterval(keepTime);
        }
        sequence.AppendCallback(() => switchAction());
        sequence.Append(spriteRenderer.DOFade(0f, duration / 2f));
        sequence.AppendCallback(() => InProgress = false);
    }

    protected override void OnAwake()
    {
        // On awake the sprite starts opaque and fades out over crossFadeTime, with InProgress true
        // until it is clear.
        InProgress = true;
        var sequence = DOTween.Sequence();
        sequence.Append(spriteRenderer.DOFade(0f, crossFadeTime).From(1f));
        sequence.AppendCallback(() => InProgress = false);
    }
}
