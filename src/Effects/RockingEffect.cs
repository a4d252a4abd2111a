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
            DOTween.To(() => SingletonBehaviour<TownCamera>.Inst.rockingAmplitude, x => SingletonBehaviour<TownCamera>.Inst.rockingAmplitude = x, SingletonBehaviour<TownCamera>.Inst.rockingAmplitude + amplitude, 1);
        }

        public override void OnRemove()
        {
            DOTween.To(() => SingletonBehaviour<TownCamera>.Inst.rockingAmplitude, x => SingletonBehaviour<TownCamera>.Inst.rockingAmplitude = x, 0, 1);
            SingletonBehaviour<TownCamera>.Inst.rockingAmplitude = 0;
        }

    }
}
