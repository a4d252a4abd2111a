/*
 * Replaces each spell velocity with three rotated copies, forces them upward and gives the spell a
 * star sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Effects
{
    public class StarSpellEffect : PotionEffect
    {
        [SerializeField]
        private Sprite starSprite;

        public override List<Vector2> GetSpellVelocities(List<Vector2> previous)
        {
            // One random offset is shared by every velocity in a call. For example, 90 gives
            // rotations of 18, 90 and 162 degrees.
            var offset = Random.Range(80f, 100f);

            return previous
                .SelectMany(v => Enumerable.Range(-1, 3).Select(i => (Vector2)(Quaternion.Euler(0, 0, offset + 72 * i) * v)))
                .Select(v => new Vector2(v.x, Mathf.Abs(v.y)))
                .ToList();
        }

        public override void ModifySpell(Rigidbody2D previous)
        {
            previous.GetComponentInChildren<SpriteRenderer>().sprite = starSprite;
        }
    }
}
