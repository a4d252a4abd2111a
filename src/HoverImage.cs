/*
 * Eases the sprite's alpha toward maxOpacity while Set(true) is in effect and toward zero
 * otherwise. The per-frame lerp factor comes from UsefulMath.FadeOutExp(lerpSpeed), and RGB stays
 * unchanged.
 */
using UnityEngine;

public class HoverImage : MonoBehaviour
{
    [SerializeField] private SpriteRenderer sr;
    [SerializeField] private float maxOpacity = 1;
    [SerializeField] private float lerpSpeed;

    private bool _active;

    public void Set(bool value)
    {
        _active = value;
    }

    private void Update()
    {
        float opacity = _active
            ? maxOpacity
            : 0f;

        float tween = Mathf.Lerp(sr.color.a, opacity, UsefulMath.FadeOutExp(lerpSpeed));

        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, tween);
    }
}
