using UnityEngine;

namespace Effects {
    public class EmbiggenEffect : PotionEffect {
        [SerializeField] private float scale;
        public override void OnAcquire() {
            SingletonBehaviour<PlatformingController>.Inst.transform.localScale *= scale;
        }
        public override void OnRemove() {
            SingletonBehaviour<PlatformingController>.Inst.transform.localScale /= scale;
        }
    }
}
