/*
 * Multiplies the global Time.timeScale on acquire and divides it back on remove, so each acquire
 * needs a matching remove.
 */
using UnityEngine;

namespace Effects
{
    public class TimeScaleEffect : PotionEffect
    {
        [SerializeField]
        float timeScale = 1;

        public override void OnAcquire()
        {
            Time.timeScale *= timeScale;
        }

        public override void OnRemove()
        {
            Time.timeScale /= timeScale;
        }
    }
}
