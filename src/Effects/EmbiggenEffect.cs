/*
 * Multiplies the platforming controller's local scale by a serialized factor on acquire and
 * divides it back out on remove.
 */
using UnityEngine;

namespace Effects {
    public class EmbiggenEffect : PotionEffect {
        [SerializeField] private float scale;
        public override void OnAcquire() {
            PlatformingController.Inst.transform.localScale *= scale;
        }
        public override void OnRemove() {
            PlatformingController.Inst.transform.localScale /= scale;
        }
    }
}
