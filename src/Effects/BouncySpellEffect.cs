/*
 * Makes a spell projectile bounce by giving its body a bouncy physics material and setting its
 * Projectile's endureCollisions flag.
 */
using UnityEngine;

namespace Effects {
    public class BouncySpellEffect : PotionEffect {
        [SerializeField] private PhysicsMaterial2D bouncy;
        public override void ModifySpell(Rigidbody2D previous) {
            previous.sharedMaterial = bouncy;
            previous.GetComponent<Projectile>().endureCollisions = true;
        }
    }
}
