/*
 * Eases the object's uniform scale each frame toward scale while hovered and toward 1 otherwise,
 * using the current x scale as the starting value.
 */
using UnityEngine;

public class HoverScaler : MonoBehaviour
{
    [SerializeField] private float scale;
    [SerializeField] private float lerpSpeed;
    
    private bool _hover = false;

    public void Hover(bool value)
    {
        _hover = value;
    }

    private void Update()
    {
        float targetScale = _hover
            ? scale
            : 1f;

        float newScale = Mathf.Lerp(transform.localScale.x, targetScale, UsefulMath.FadeOutExp(lerpSpeed));

        transform.localScale = Vector3.one * newScale;
    }
}
