namespace Effects {
    public class InvertControlsEffect : PotionEffect {
        public override void OnAcquire() {
            SingletonBehaviour<PlatformingController>.Inst.invert++;
        }

        public override void OnRemove() {
            SingletonBehaviour<PlatformingController>.Inst.invert--;
        }
    }
}
