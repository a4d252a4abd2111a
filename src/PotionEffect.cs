/*
 * Base behaviour for potion effects. Each stat getter takes a value and by default returns it
 * unchanged, so a subclass overrides only what it alters. The class also switches named visual
 * additions on a character. It can supply narrator clips that Pub.FinishOfferChoice uses in place
 * of the pub's exit clips.
 */
using System.Collections.Generic;
using UnityEngine;

public class PotionEffect : MonoBehaviour {
    [SerializeField] private string[] visualAdditionsToEnable;
    [SerializeField] private string[] visualAdditionsToDisable;
    [SerializeField] private NarratorClips overrideExitClips;

    public NarratorClips OverrideExitClips => overrideExitClips;

    /// <summary>
    /// The disable pass runs after the enable pass, so a name listed in both arrays is set to false
    /// last.
    /// </summary>
    public void SetUpCharacterAdditions(Character character) {
        foreach (var add in visualAdditionsToEnable) {
            character.SetAddition(add, true);
        }

        foreach (var add in visualAdditionsToDisable) {
            character.SetAddition(add, false);
        }
    }

    public virtual void OnAcquire() { }
    public virtual void OnRemove() { }


    public virtual float GetSpellCooldownTime(float previous) => previous;
    public virtual float GetNormalGravityMultiplier(float previous) => previous;
    public virtual float GetJumpGravityMultiplier(float previous) => previous;

    public virtual float GetAcceleration(float previous) => previous;
    public virtual float GetDeceleration(float previous) => previous;
    public virtual float GetRunSpeed(float previous) => previous;

    public virtual Vector2 GetJumpVector(Vector2 previous) => previous;

    public virtual Vector2 GetSpellKnockBack(Vector2 previous) => previous;

    /// <summary>
    /// The default changes nothing; an override alters the given body in place instead of returning
    /// a value.
    /// </summary>
    public virtual void ModifySpell(Rigidbody2D previous) { }

    public virtual List<Vector2> GetSpellVelocities(List<Vector2> previous) => previous;

    public virtual float GetSpellScale(float previous) => previous;
}
