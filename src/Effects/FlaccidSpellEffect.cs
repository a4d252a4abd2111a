/*
 * Replaces the spell body's gravity scale with a configured value rather than scaling the existing
 * one.
 */
using UnityEngine;

namespace Effects {
    public class FlaccidSpellEffect : PotionEffect {
        [SerializeField] private float gravityScale;
        public override void ModifySpell(Rigidbody2D previous) {
            previous.gravityScale = gravityScale;
        }
    }
}
