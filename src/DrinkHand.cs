/*
 * Shows one potion in the hand. SetPotion fills in the title and sprites, and Set picks a target
 * value that Update eases toward every frame. The eased value lowers the drink by deviation times
 * itself, shrinks the shadow by shadowDeviation times itself, and shows the text only while the
 * value is negative.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class DrinkHand : MonoBehaviour
{
    [SerializeField] private SpriteRenderer baseSprite;
    [SerializeField] private Transform shadowScaler;
    [SerializeField] private SpriteRenderer overlaySprite;
    [SerializeField] private float deviation;
    [SerializeField] private float shadowDeviation;
    [SerializeField] private TextMeshPro text;
    [SerializeField] private float tweenSpeed = 15;

    private float _current;

    private float _target;

    public Potion potion;
    public float Alpha => baseSprite.color.a;

    public void Set(float v)
    {
        _target = v;
    }

    private void Start()
    {
        // This snaps to the first target, so the drink doesn't slide in from zero.
        _current = _target;
    }

    private void Update()
    {
        // Each frame _current moves toward _target by the fraction f that UsefulMath.FadeOutExp
        // derives from tweenSpeed.
        float f = UsefulMath.FadeOutExp(tweenSpeed);
        _current = Mathf.Lerp(_current, _target, f);
        transform.localPosition = new Vector3(0f, -deviation * _current, 0f);
        shadowScaler.localScale = Vector3.one * (1f - shadowDeviation * _current);
        // Examples: -0.25 gives text alpha 0.5, -0.5 or lower gives 1, and zero or positive gives
        // 0.
        text.alpha = Mathf.Clamp01(-_current * 2);
    }

    public void SetPotion(Potion p)
    {
        potion = p;
        text.text = p.title;
        baseSprite.sprite = p.BaseSprite;
        if (p.Overlays.Length == 0)
        {
            return;
        }
        // The first overlay reuses the existing renderer, and each further overlay gets a copy
        // under this transform. A copy's priority is the base priority plus the current child
        // count, so later copies draw on top.
        overlaySprite.sprite = p.Overlays[0];
        foreach (var sprite in p.Overlays.Skip(1))
        {
            var overlay = Instantiate(overlaySprite, transform);
            overlay.sprite = sprite;
            overlay.rendererPriority = baseSprite.rendererPriority + transform.childCount;
        }
    }
}
