/*
 * Raises the shared town camera's rocking amplitude when the potion effect is acquired and returns
 * it to zero when the effect is removed.
 */
using UnityEngine;
using DG.Tweening;

namespace Effects
{
    public class RockingEffect : PotionEffect
    {
        [SerializeField]
        float amplitude;

        public override void OnAcquire()
        {
            // Eases over one second from the current amplitude to current plus this effect's
            // amplitude, e.g. 0.5 rises to 0.8 when amplitude is 0.3.
            DOTween.To(() => TownCamera.Inst.rockingAmplitude, x => TownCamera.Inst.rockingAmplitude = x, TownCamera.Inst.rockingAmplitude + amplitude, 1);
        }

        public override void OnRemove()
        {
            DOTween.To(() => TownCamera.Inst.rockingAmplitude, x => TownCamera.Inst.rockingAmplitude = x, 0, 1);
            TownCamera.Inst.rockingAmplitude = 0;
        }

    }
}
