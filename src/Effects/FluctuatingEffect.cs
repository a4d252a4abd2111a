/*
 * Scales run speed by a sine wave over level time.
 */
using UnityEngine;

namespace Effects {
    public class FluctuatingEffect : PotionEffect {
        public float speedMult;
        public float frequency;

        public override float GetRunSpeed(float previous) {
            // Multiplier swings between 1 - speedMult and 1 + speedMult, e.g. speedMult 0.5,
            // frequency 1: 1.5x at 0.25 s, 0.5x at 0.75 s.
            return (1 + Mathf.Sin(Time.timeSinceLevelLoad * 2 * Mathf.PI * frequency) * speedMult) * previous;
        }
    }
}
