/*
 * Fades sprites and TextMeshPro texts found through GetComponentsTransitive. On Start, this
 * component fades each one in from zero to the alpha it already had. The static helpers hide a
 * hierarchy instantly or tween it fully in or out; Intro pairs MakeSeethrough with FadeIn and
 * FadeOut to swap views.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Fade : MonoBehaviour
{
    [SerializeField] private float duration;

    private void Start()
    {
        foreach (var spriteRenderer in this.GetComponentsTransitive<SpriteRenderer>())
        {
            // From(0f) sets alpha to 0 at once and tweens back to the authored alpha, so partly
            // transparent sprites return to their own level.
            spriteRenderer.DOFade(spriteRenderer.color.a, duration).From(0f);
        }
        foreach (var text in this.GetComponentsTransitive<TextMeshPro>())
        {
            text.DOFade(text.alpha, duration).From(0f);
        }
    }

    public static void MakeSeethrough(MonoBehaviour parent)
    {
        foreach (var spriteRenderer in parent.GetComponentsTransitive<SpriteRenderer>())
        {
            // Only alpha is set to zero and RGB is kept, so a later FadeIn restores the same tint.
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0);
        }
        foreach (var text in parent.GetComponentsTransitive<TextMeshPro>())
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
        }
    }

    public static void FadeIn(MonoBehaviour parent, float duration)
    {
        foreach (var spriteRenderer in parent.GetComponentsTransitive<SpriteRenderer>())
        {
            // FadeIn targets alpha 1 rather than the authored alpha, so parts that were
            // translucent in the editor end up opaque.
            spriteRenderer.DOFade(1f, duration);
        }
        foreach (var text in parent.GetComponentsTransitive<TextMeshPro>())
        {
            text.DOFade(1f, duration);
        }
    }

    public static void FadeOut(MonoBehaviour parent, float duration)
    {
        foreach (var spriteRenderer in parent.GetComponentsTransitive<SpriteRenderer>())
        {
            spriteRenderer.DOFade(0f, duration);
        }
        foreach (var text in parent.GetComponentsTransitive<TextMeshPro>())
        {
            text.DOFade(0f, duration);
        }
    }
}
