/*
 * Pulses the uniform scale between 1 - strength and 1 + strength in a one-second cycle. The
 * serialized time field sets the starting phase.
 */
using UnityEngine;

public class IdleScaleAnimation : MonoBehaviour
{
    [SerializeField] private float frequency;
    [SerializeField] private float strength;
    [SerializeField] private float time;

    private void Update()
    {
        time += Time.deltaTime;

        transform.localScale = Vector3.one * (1 + Mathf.Sin(2*Mathf.PI*time) * strength);
    }
}
