/*
 * Computes a frame-rate-independent blend fraction for exponential fading.
 */
using UnityEngine;

public static class UsefulMath
{
    public static float FadeOutExp(float speed)
    {
        // Speed zero gives 0; larger speed or deltaTime approaches 1.
        return 1 - Mathf.Exp(-speed * Time.deltaTime);
    }
}
