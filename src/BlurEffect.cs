/*
 * While this potion effect is held, post-processing is on for the main camera through its URP
 * camera data; removing the effect turns it off.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class BlurEffect : PotionEffect
{
    public override void OnAcquire()
    {
        Camera.main.GetComponent<UniversalAdditionalCameraData>().renderPostProcessing = true;
    }

    public override void OnRemove()
    {
        Camera.main.GetComponent<UniversalAdditionalCameraData>().renderPostProcessing = false;
    }
}
