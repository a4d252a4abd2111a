/*
 * Fans each spell velocity into three copies, rotated by -spread, 0 and +spread degrees about the
 * z axis.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Effects
{
    public class TripleSpellEffect : PotionEffect
    {
        [SerializeField]
        float spread;

        public override List<Vector2> GetSpellVelocities(List<Vector2> previous)
        {
            return previous.SelectMany(v => Enumerable.Range(-1, 3).Select(i => (Vector2)(Quaternion.Euler(0,0, i * spread) * v))).ToList();
        }
    }
}
