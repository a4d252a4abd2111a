/*
 * Scales movement, gravity, jump, knockback and spell cooldown values by per-effect factors. Each
 * override multiplies the value it is passed by its factor. Factors default to 1, which leaves the
 * value unchanged. GetSpellVelocities and GetSpellScale return their input as is.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Effects
{
    public class MultiplierEffect : PotionEffect
    {
        /// <summary>
        /// Example: 0.5 turns a 2-second cooldown into 1 second, and 2 doubles it.
        /// </summary>
        public float spellCooldownMult = 1;

        public float normalGravityMult = 1;

        public float jumpGravityMult = 1;

        public float accelerationMult = 1;

        public float decelerationMult = 1;

        public float runSpeedMult = 1;

        /// <summary>
        /// Unity multiplies two Vector2 values component by component, so (1, 2) doubles only the
        /// vertical part of the jump.
        /// </summary>
        public Vector2 jumpStrengthMult = Vector2.one;

        /// <summary>
        /// Also multiplied per component: (2, 1) doubles only the horizontal push.
        /// </summary>
        public Vector2 spellKnockBackMult = Vector2.one;

        public float spellVelocityMult = 1;

        public float spellSizeMult = 1;

        public override float GetSpellCooldownTime(float previous)
        {
            return spellCooldownMult * previous;
        }

        public override float GetNormalGravityMultiplier(float previous)
        {
            return normalGravityMult * previous;
        }

        public override float GetJumpGravityMultiplier(float previous)
        {
            return jumpGravityMult * previous;
        }

        public override float GetAcceleration(float previous)
        {
            return accelerationMult * previous;
        }

        public override float GetDeceleration(float previous)
        {
            return decelerationMult * previous;
        }

        public override float GetRunSpeed(float previous)
        {
            return runSpeedMult * previous;
        }

        public override Vector2 GetJumpVector(Vector2 previous)
        {
            return jumpStrengthMult * previous;
        }

        public override Vector2 GetSpellKnockBack(Vector2 previous)
        {
            return spellKnockBackMult * previous;
        }

        public override List<Vector2> GetSpellVelocities(List<Vector2> previous)
        {
            return previous;
        }

        public override float GetSpellScale(float previous)
        {
            return previous;
        }
    }
}
