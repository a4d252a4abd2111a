/*
 * Runs a boss that hovers at a chosen spot, fires rounds of projectile attacks, and teleports
 * between configured spots. Update moves the boss and counts down a shared cooldown. When it
 * expires, Update fires one of three attack patterns, which all spawn projectiles through
 * CastSpell. The wave counter and the facing set by Teleport change where each pattern aims.
 * StartFight must run before any attacks happen. How many waves a round has, and the pause after
 * it, are looked up by the current health value.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class MasterWizard : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Damageable damageable;
    [SerializeField] private Rigidbody2D projectilePrefab;
    /// <summary>
    /// Matched by index with facings: a spot and its facing are always chosen together.
    /// </summary>
    [SerializeField] private List<Vector3> positions;
    [SerializeField] private List<int> facings;
    /// <summary>
    /// Indexed by damageable.health, as is attackCooldowns, so each needs an entry for every health
    /// value the boss can have.
    /// </summary>
    [SerializeField] private List<int> waveCounts;
    [SerializeField] private List<float> attackCooldowns;
    [SerializeField] private SpriteRenderer sr;
    [Header("Settings")]
    [SerializeField] private Sprite castingSprite;
    [SerializeField] private Sprite idleSprite;
    
    [SerializeField] private float waveCooldownTime;
    [SerializeField] private float teleportCooldownTime;
    [SerializeField] private int radialAttackCount;
    [SerializeField] private float horizontalAttackSpacing;
    [SerializeField] private float verticalAttackSpacing;
    [SerializeField] private float floatAmplitude;
    [SerializeField] private float floatFrequency;
    [SerializeField] private float projectileSpeed;
    [SerializeField] private Vector3 ceilingCenter;
    [Header("Runtime variables")]
    [SerializeField] private bool started;
    [SerializeField] private Vector3 basePos;
    [SerializeField] private int facing;
    [SerializeField] private float cooldown;
    [SerializeField] private float teleportCooldown;
    [SerializeField] private int wave;
    [SerializeField] private int lastPosition = -1;
    [SerializeField] private int lastAttack = -1;
    
    /// <summary>
    /// Filled in Start in a fixed order (radial, horizontal, vertical), which lastAttack indexes
    /// into.
    /// </summary>
    private Action[] _attacks;
    
    [SerializeField] private NarratorClips winClips;

    [SerializeField] private bool real = false;

    private void Start() {
        _attacks = new Action[] {RadialAttack, HorizontalAttack, VerticalAttack};
    }
    
    /// <summary>
    /// The hover is a sine of the level time around basePos and runs even before the fight starts.
    /// </summary>
    private void Update() {
        transform.localPosition = basePos + Mathf.Sin(Time.timeSinceLevelLoad * Mathf.PI * 2 * floatFrequency) * Vector3.up;
        if (!started) return;

        var prev = cooldown;
        cooldown -= Time.deltaTime;
        teleportCooldown -= Time.deltaTime;
        // Shows the casting sprite during the last waveCooldownTime seconds before each volley.
        sr.sprite = cooldown <= waveCooldownTime ? castingSprite : idleSprite;
        // Comparing the old and new cooldown plays the cast sound once, on the frame the cooldown
        // drops past 60% of waveCooldownTime.
        if (prev > waveCooldownTime * 0.6f && cooldown < waveCooldownTime * 0.6f) {
            AudioSourceManager.Sfx.bossCasting.Play();
        }
        if (cooldown <= 0) {
            // For example, with waveCounts[h] = 3, the same attack fires three times,
            // waveCooldownTime apart, and the next round then waits attackCooldowns[h].
            var waveCount = waveCounts[damageable.health];
            if (wave == 0) {
                // The first round always uses index 0 (radial). Later rounds pick at random but
                // never repeat the previous pattern.
                var attack = 0;
                if (lastAttack != -1) {
                    do {
                        attack = Random.Range(0, _attacks.Length);
                    } while (attack == lastAttack);
                }
                lastAttack = attack;
                _attacks[attack]();
            } else {
                _attacks[lastAttack]();
            }
            
            wave++;
            if (wave < waveCount) {
                cooldown = waveCooldownTime;
            } else {
                wave = 0;
                cooldown = attackCooldowns[damageable.health];
            }
        }
    }

    public void StartFight() {
        started = true;
        // In this state the boss only teleports and no first-attack delay is set.
        if (EndSequence.Inst.IsAsleep) {
            Teleport();
            return;
        }
        if (real) {
            MusicSystem.Inst.BeginBoss();
        }
        cooldown = 2f;
    }

    public void Hide() {
        transform
            .DOScale(0f, 0.2f)
            .SetEase(Ease.InOutFlash)
            .OnComplete(()=> {
                Destroy(gameObject);
            });
    }

    public void GetHit() {
        AudioSourceManager.Sfx.bossHurtSound.Play();
        // Teleports only once teleportCooldown has gone below zero, which Update lowers each
        // frame.
        if (teleportCooldown < 0) Teleport();
    }
    
    public void Beaten() {
        if (PlatformingController.Inst.NotActive) return;
        NarratorPlayer.Inst.Enqueue(winClips);
        ScoreScreen.Inst.Show();
    }

    public void Teleport() {
        // Shrinks to nothing, moves while invisible, then grows back, each over 0.1 seconds.
        var seq = DOTween.Sequence();
        seq.Append(transform.DOScale(0, 0.1f));
        seq.SetEase(Ease.InOutFlash).AppendCallback(() => {
            var idx = 0;
            // The first teleport goes to spot 0. Later ones redraw until the spot differs from the
            // previous one.
            if (lastPosition != -1) {
                do {
                    idx = Random.Range(0, positions.Count);
                } while (idx == lastPosition);
            }
            basePos = positions[idx];
            facing = facings[idx];
            sr.flipX = facing == -1;
            lastPosition = idx;
        });
        seq.Append(transform.DOScale(1, 0.1F));
        seq.SetEase(Ease.InOutFlash);
    }
    
    public void RadialAttack() {
        AudioSourceManager.Sfx.spellCastSound.Play();
        var subangle = 360f / radialAttackCount;
        // (facing + 1) / 2 is 1 for facing 1 and 0 for facing -1, so the ring is turned by 180
        // degrees for each wave and side. For example, facing 1 on wave 0 gives 180, which turns
        // Vector3.left into a rightward first shot.
        var angle = (wave + (facing + 1) / 2) * 180;
        for (int i = 0; i < radialAttackCount; i++) {
            CastSpell(transform.localPosition,
                Quaternion.Euler(0, 0, angle + subangle * i) * Vector3.left * projectileSpeed);
        }
    }

    public void HorizontalAttack() {
        AudioSourceManager.Sfx.spellCastSound.Play();
        // Odd waves move the rows by half a spacing, so successive volleys fill the gaps of the
        // one before.
        var mod = horizontalAttackSpacing * 0.5f * (wave % 2);
        // Rows start six units behind the boss on the side opposite its facing and fly in the
        // facing direction.
        var start = transform.localPosition + (Vector3.left * (6 * facing)) + (Vector3.up * mod);
        for (int i = 0; i < 8; i++) {
            CastSpell(start + Vector3.up * (i * horizontalAttackSpacing),
                Vector3.right * (projectileSpeed * facing));
            CastSpell(start - Vector3.up * (i * horizontalAttackSpacing),
                Vector3.right * (projectileSpeed * facing));
        }
    }

    public void VerticalAttack() {
        AudioSourceManager.Sfx.spellCastSound.Play();
        var mod = verticalAttackSpacing * 0.5f * (wave % 2);
        // Columns are spread out sideways from ceilingCenter and fall straight down, moving half a
        // spacing on odd waves, as in the horizontal attack.
        var start = ceilingCenter + (Vector3.right * mod);
        for (int i = 0; i < 8; i++) {
            CastSpell(start + Vector3.right * (i * verticalAttackSpacing),
                Vector3.down * projectileSpeed);
            CastSpell(start - Vector3.right * (i * verticalAttackSpacing),
                Vector3.down * projectileSpeed);
        }
    }

    private void CastSpell(Vector3 pos, Vector2 vel) {
        var spell = Instantiate(projectilePrefab, transform.parent);
        spell.linearVelocity = vel;
        // Spawns one unit along the direction of flight from the given point, under the boss's
        // parent, so positions are in the parent's local space.
        spell.transform.localPosition = pos + (Vector3) vel.normalized;
    }
}
