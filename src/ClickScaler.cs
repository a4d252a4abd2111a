/*
 * Shakes this transform's scale through DOTween with the serialized duration, strength and
 * vibrato, fading the shake out in harmonic randomness mode.
 */
using DG.Tweening;
using UnityEngine;

public class ClickScaler : MonoBehaviour
{
    [SerializeField] private float strength;
    [SerializeField] private float duration;
    [SerializeField] private int vibrato;

    public void Hover()
    {
        transform.DOShakeScale(duration, strength, vibrato, 60, true, ShakeRandomnessMode.Harmonic);
    }
}
