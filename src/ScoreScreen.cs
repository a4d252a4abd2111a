/*
 * Hides the score screen at start; Show then fades it in, fades out music and stamps the mark at
 * the lives position with a shrinking scale. A coroutine waits two seconds, then for narration to
 * end, then two more, then disables character effects and cross-fades to scene 1. Shown keeps the
 * player controller inactive meanwhile.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScoreScreen : SingletonBehaviour<ScoreScreen> {
    public bool Shown { get; private set; }
    [SerializeField] private SpriteRenderer main;
    [SerializeField] private SpriteRenderer[] marks;

    private void Start() {
        var color = Color.white;
        color.a = 0f;
        main.color = color;

        foreach (var markRenderer in marks) {
            markRenderer.color = color;
        }
    }


    public void Show() {
        Shown = true;
        var pos = Lifes.Inst.Position;

        MusicSystem.Inst.FadeOut();

        var seq = DOTween.Sequence();
        seq.Append(main.DOFade(1, 1.5f));
        seq.Append(marks[pos].transform.parent.DOScale(1, 0.6f).From(1.6f).SetEase(Ease.InExpo));
        seq.Join(marks[pos].DOFade(1, 0.1f));

        StartCoroutine(Wait());
    }

    private static IEnumerator Wait() {
        yield return new WaitForSeconds(2);
        yield return new WaitUntil(() => !NarratorPlayer.Inst.Playing);
        yield return new WaitForSeconds(2);

        Character.Inst.DisableEffects();
        CrossFader.Inst.CrossFade(() => { SceneManager.LoadScene(1); });
    }
}
