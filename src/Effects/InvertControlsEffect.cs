/*
 * Increments the platforming controller's shared invert counter on acquire and decrements it on
 * remove, so overlapping instances stack.
 */
namespace Effects {
    public class InvertControlsEffect : PotionEffect {
        public override void OnAcquire() {
            PlatformingController.Inst.invert++;
        }

        public override void OnRemove() {
            PlatformingController.Inst.invert--;
        }
    }
}
