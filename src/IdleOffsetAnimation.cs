/*
 * Moves the object along strength in a sine wave. For example, with period 2 it reaches +strength
 * at 0.5 s and is back at the origin at 1 s.
 */
using UnityEngine;

public class IdleOffsetAnimation : MonoBehaviour
{
    [SerializeField] private float period = 1;
    [SerializeField] private Vector3 strength;
    private float time;

    private void Update()
    {
        time += Time.deltaTime;

        transform.localPosition = strength * Mathf.Sin(2f * Mathf.PI * time / period);
    }
}
