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
        float t = _hover
            ? scale
            : 1f;

        float d = Mathf.Lerp(transform.localScale.x, t, UsefulMath.FadeOutExp(lerpSpeed));

        transform.localScale = Vector3.one * d;
    }
}
