/*
 * Holds the player's active potion effects and passes gameplay values through them. Each Get
 * method starts from the base value and feeds it through every effect in list order, so each
 * effect sees the previous one's output. AddEffect instantiates an effect as a child, lets it set
 * up character additions, then calls OnAcquire. F5 moves every effect between the active and
 * disabled lists, calling OnRemove or OnAcquire on each.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class Character : SingletonBehaviour<Character>
{
    [SerializeField] private List<PotionEffect> effects;
    [SerializeField] private List<PotionEffect> disabledEffects;

    public void SetAddition(string title, bool value)
    {
        // The title goes to every CharacterAddition found through GetComponentsTransitive, and
        // each one checks whether the title matches its own.
        foreach (var addition in this.GetComponentsTransitive<CharacterAddition>())
        {
            addition.SetAddition(title, value);
        }
    }

    public void AddEffect(PotionEffect effectPrefab)
    {
        var instance = Instantiate(effectPrefab, transform);
        effects.Add(instance);
        instance.SetUpCharacterAdditions(this);
        instance.OnAcquire();
    }

    private void Update()
    {
        if (Keyboard.current.f5Key.wasPressedThisFrame)
        {
            // With no active effects, F5 restores the disabled ones; with any active effect, it
            // disables all of them. So an effect added while others are disabled makes the next F5
            // disable rather than restore.
            if (effects.Count == 0)
            {
                ReenableEffects();
            }
            else
            {
                DisableEffects();
            }
        }
    }

    public void DisableEffects()
    {
        disabledEffects.AddRange(effects);
        // OnRemove runs from last-added to first, undoing effects in reverse of the order they
        // were applied.
        for (int i = effects.Count-1; i >= 0; i--)
        {
            effects[i].OnRemove();
        }
        effects.Clear();
    }

    public void ReenableEffects()
    {
        effects.AddRange(disabledEffects);
        foreach (var ef in disabledEffects)
        {
            ef.OnAcquire();
        }
        disabledEffects.Clear();
    }

    /// <summary>
    /// Example: base 1 through an effect that doubles and then one that adds 0.5 gives 2.5. With no
    /// effects, the base value comes back unchanged.
    /// </summary>
    public float GetSpellCooldownTime(float value) => effects.Aggregate(value, (v, e) => e.GetSpellCooldownTime(v));
    public float GetNormalGravityMultiplier(float value) => effects.Aggregate(value, (v, e) => e.GetNormalGravityMultiplier(v));
    public float GetJumpGravityMultiplier(float value) => effects.Aggregate(value, (v, e) => e.GetJumpGravityMultiplier(v));
    public float GetAcceleration(float value) => effects.Aggregate(value, (v, e) => e.GetAcceleration(v));
    public float GetDeceleration(float value) => effects.Aggregate(value, (v, e) => e.GetDeceleration(v));
    public float GetRunSpeed(float value) => effects.Aggregate(value, (v, e) => e.GetRunSpeed(v));
    public Vector2 GetJumpVector(Vector2 value) => effects.Aggregate(value, (v, e) => e.GetJumpVector(v));
    public Vector2 GetSpellKnockBack(Vector2 value) => effects.Aggregate(value, (v, e) => e.GetSpellKnockBack(v));

    public void ModifySpell(Rigidbody2D value)
    {
        effects.ForEach(e => e.ModifySpell(value));
    }

    /// <summary>
    /// The list is threaded through each effect, so each effect receives whatever list the previous
    /// one returned.
    /// </summary>
    public List<Vector2> GetSpellVelocities(List<Vector2> value) => effects.Aggregate(value, (v, e) => e.GetSpellVelocities(v));
    public float GetSpellScale(float value) => effects.Aggregate(value, (v, e) => e.GetSpellScale(v));
}
