/*
 * Moves and animates a 2D player character. Update reads keyboard and mouse input each frame,
 * picks the sprite, and starts jumps, spell casts and idle narration. FixedUpdate turns that into
 * Rigidbody2D velocity. The two halves share fields: Update writes move, jumpGravity, jumpTimer
 * and doSpell, and FixedUpdate consumes them, then advances the ground, cooldown and jump timers.
 * Tuning values pass through Character.Inst getters before use.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlatformingController : SingletonBehaviour<PlatformingController> {
    /// <summary>
    /// True while a pub, cross-fade, intro, score screen or end-sequence sleep is active; both
    /// loops stop steering the player then.
    /// </summary>
    public bool NotActive => Pub.CurrentPub != null || CrossFader.Inst.InProgress || Intro.Inst.InIntro || ScoreScreen.Inst.Shown || EndSequence.Inst.IsAsleep;

    [Header("References")] [SerializeField]
    private Rigidbody2D rb;

    [SerializeField] private Transform visualParent;
    [SerializeField] private SpriteRenderer sr;

    [Header("Settings")] [SerializeField] private float runSpeed;
    [SerializeField] private float acceleration;
    [SerializeField] private float deceleration;
    [SerializeField] private Vector2 jumpVector;
    [SerializeField] private float normalGravityMult;
    [SerializeField] private float jumpGravityMult;
    [SerializeField] private float coyoteTime;
    [SerializeField] private float spellCooldownTime;
    [SerializeField] private Vector2 spellKnockBack;
    [SerializeField] private Rigidbody2D spellPrefab;
    [SerializeField] private float spellScale;
    [SerializeField] private Vector2 spellVelocity;
    [SerializeField] private List<Sprite> walkSprites;
    [SerializeField] private List<Sprite> castSprites;
    [SerializeField] private int standingFrame;
    [SerializeField] private float animSpeed;
    [SerializeField] private float idleWarningTime = 10;
    [SerializeField] private int facing = 1;

    [Header("Runtime values")] [SerializeField]
    private float move;

    [SerializeField] private bool jumpGravity;
    [SerializeField] private float jumpTimer;
    [SerializeField] private bool doSpell;
    [SerializeField] private int platformDetected;
    [SerializeField] private float lastOnGroundTime;
    [SerializeField] private float spellCooldown;
    private float _idleTimer;
    [SerializeField] private List<NarratorClips> idleWarnings;
    [SerializeField] private float lastOnGroundOld;
    [SerializeField] private float walkProgress;
    [SerializeField] private AudioSource audioSource;
    /// <summary>
    /// Odd values swap the A and D keys in Update; even values, zero included, leave them alone.
    /// </summary>
    public int invert;

    private void Update() {
        _idleTimer += Time.deltaTime;
        if (NarratorPlayer.Inst.Playing) {
            _idleTimer = 0;
        }

        if (NotActive) {
            return;
        }


        move = 0;
        float actualMovement = 0;

        jumpGravity = false;

        var right = Keyboard.current.dKey.isPressed;
        var left = Keyboard.current.aKey.isPressed;
        var jump = Keyboard.current.wKey.wasPressedThisFrame ||
                   Keyboard.current.spaceKey.wasPressedThisFrame;
        var jumpHold = Keyboard.current.wKey.isPressed ||
                       Keyboard.current.spaceKey.isPressed;
        var cast = Mouse.current.leftButton.wasPressedThisFrame;

        if (invert % 2 != 0) {
            (left, right) = (right, left);
        }

        // Acceleration shrinks as rightward speed nears run speed: at half run speed it is halved,
        // at or above it zero; while moving left the clamp gives 0, so full acceleration applies.
        if (right) {
            move += Character.Inst.GetAcceleration(acceleration) * (1 - Mathf.Clamp01(
                        rb.linearVelocity.x /
                        Character.Inst.GetRunSpeed(runSpeed)
                    ));

            actualMovement += runSpeed;

            if (!left) {
                facing = 1;
            }


            _idleTimer = 0;
        }

        if (left) {
            move -= Character.Inst.GetAcceleration(acceleration) * (1 - Mathf.Clamp01(
                        -rb.linearVelocity.x /
                        Character.Inst.GetRunSpeed(runSpeed)
                    ));
            actualMovement -= runSpeed;

            if (!right) {
                facing = -1;
            }


            _idleTimer = 0;
        }

        // The walk cycle ping-pongs through the sprites, so N sprites give 2N-2 steps; with 4
        // sprites and standingFrame 0 the frames run 0,1,2,3,2,1.
        var walkingLength = walkSprites.Count * 2 - 2;
        if (left != right) {
            walkProgress += Time.deltaTime * actualMovement * animSpeed;
            // Wraps progress into [-0.5, walkingLength-0.5); adding walkingLength*100 keeps the
            // left operand positive, since C# % keeps the sign: length 6 and -1.2 give 599.3 % 6 -
            // 0.5 = 4.8.
            walkProgress = (walkProgress + walkingLength * 100 + 0.5f) % walkingLength - 0.5f;
        }
        else {
            // Two cycle points show standingFrame: progress 0 and intoPosition on the way back;
            // with 4 sprites and standingFrame 1, intoPosition is 4, which maps to frame 1. With
            // no single direction held, progress eases toward the nearer one.
            var intoPosition = 2 * (walkSprites.Count - 1 - standingFrame);
            var forwardDist = Mathf.Min(Mathf.Abs(walkProgress),
                walkingLength - walkProgress);
            var backwardsDist = Mathf.Abs(walkProgress - intoPosition);

            if (forwardDist < backwardsDist) {
                walkProgress = Mathf.Lerp(walkProgress,
                    Mathf.Abs(walkProgress) < walkingLength - walkProgress ? 0 : walkProgress,
                    UsefulMath.FadeOutExp(200 * Time.deltaTime));
            }
            else {
                walkProgress = Mathf.Lerp(walkProgress,
                    intoPosition,
                    UsefulMath.FadeOutExp(200 * Time.deltaTime));
            }
        }

        float walkPosition;
        // Maps progress, offset by standingFrame, to a sprite index that counts up, then back
        // down, then wraps to the start; with 4 sprites and standingFrame 1, progress 3 gives 2
        // and 5.3 gives 0.3.
        if (walkProgress + standingFrame + 0.5f >= walkSprites.Count) {
            if (walkingLength - walkProgress - standingFrame < 0) {
                walkPosition = walkProgress - walkingLength + standingFrame;
            }
            else {
                walkPosition = walkingLength - walkProgress - standingFrame;
            }
        }
        else {
            walkPosition = walkProgress + standingFrame;
        }

        // Cast sprites show during the first half of the cooldown at the same frame index, so
        // castSprites needs as many entries as walkSprites.
        sr.sprite = (spellCooldown / Character.Inst.GetSpellCooldownTime(spellCooldownTime) > 0.5f
            ? castSprites
            : walkSprites)[Mathf.RoundToInt(walkPosition)];

        sr.flipX = facing == 1;


        if (jumpHold) {
            var oldJumpTimer = jumpTimer;
            // A jump needs ground contact within coyoteTime, no upward speed and no jump already
            // pending; jumpTimer = 1 marks it pending until FixedUpdate applies the impulse.
            if (jump && lastOnGroundTime <= coyoteTime && rb.linearVelocity.y < 0.05f && jumpTimer <= 0) {
                AudioSourceManager.Sfx.jumpSound.Play();
                jumpTimer = 1;
            }

            else if (rb.linearVelocity.y > 0.05f) {
                jumpGravity = true;
            }


            if (jumpTimer > 0 && oldJumpTimer <= 0) {
                var seq = DOTween.Sequence();
                seq.Append(visualParent.DOScaleY(0.85f, 0.05f));
                seq.Append(visualParent.DOScaleY(1.1f, 0.1f));
                seq.Append(visualParent.DOScaleY(1, 0.2f));
            }

            _idleTimer = 0;
        }


        if (cast && spellCooldown <= 0) {
            doSpell = true;
            AudioSourceManager.Sfx.spellCastSound.Play();

            spellCooldown = Character.Inst.GetSpellCooldownTime(spellCooldownTime);

            // The one base velocity goes to Character, which may return several; a projectile
            // spawns per returned velocity, 1.5 units out along its direction.
            List<Vector2> result = new();
            result.Add(new Vector2(spellVelocity.x * facing, spellVelocity.y));

            foreach (var vec in Character.Inst.GetSpellVelocities(result)) {
                var spell = Instantiate(spellPrefab);

                spell.linearVelocity = vec;

                spell.transform.localPosition =
                    transform.position + (Vector3)vec.normalized * 1.5f;

                spell.transform.localScale =
                    Vector3.one * Character.Inst.GetSpellScale(spellScale);

                Character.Inst.ModifySpell(spell);
            }

            _idleTimer = 0;
        }

        if (NarratorPlayer.Inst.Playing) {
            _idleTimer = 0;
        }

        // After idleWarningTime seconds without input or narration, one random warning is queued
        // and the timer restarts.
        if (_idleTimer > idleWarningTime && idleWarnings.Count > 0) {
            _idleTimer = 0;
            NarratorPlayer.Inst.Enqueue(idleWarnings.PopRandom());
        }
    }


    public void OnHit() {
        Lifes.Inst.LoseLife();
    }

    
    
    private void FixedUpdate() {
        // Footstep volume follows horizontal speed as a fraction of run speed, and is zeroed below
        // whenever the player is not grounded this step.
        audioSource.volume = Mathf.Abs(rb.linearVelocity.x) / runSpeed;

        if (NotActive) {
            // Horizontal velocity is zeroed while vertical motion and gravity carry on.
            rb.linearVelocity = rb.linearVelocity with { x = 0 };
            return;
        }

        if (rb.linearVelocity.x > 0.1f) {
            _idleTimer = 0;
        }

        rb.gravityScale = jumpGravity
            ? Character.Inst.GetJumpGravityMultiplier(jumpGravityMult)
            : Character.Inst.GetNormalGravityMultiplier(normalGravityMult);

        var vel = rb.linearVelocity;

        // Grounded needs an overlapping trigger, near-zero vertical speed and no pending jump, so
        // the take-off step never counts as ground; lastOnGroundTime then grows each step for the
        // coyote check.
        if (platformDetected > 0 && Mathf.Abs(vel.y) < 0.05f && jumpTimer <= 0) {
            lastOnGroundTime = 0;
        }

        if (lastOnGroundTime != 0) {
            audioSource.volume = 0f;
        }

        if (lastOnGroundTime == 0 && lastOnGroundOld != 0) {
            var seq = DOTween.Sequence();
            seq.Append(visualParent.DOScaleY(0.85f, 0.05f));
            seq.Append(visualParent.DOScaleY(1, 0.1f));
        }

        lastOnGroundOld = lastOnGroundTime;

        // With no input, or input against current motion, x is damped: deceleration 10 at a 0.02 s
        // step multiplies it by 0.8.
        if (vel.x * move <= 0) {
            vel.x *= Mathf.Clamp01(1 -
                                   Character.Inst.GetDeceleration(deceleration) * Time.fixedDeltaTime);
        }

        vel += move * Time.fixedDeltaTime * Vector2.right;


        // A pending jump adds its facing-mirrored impulse once; the decrement below then keeps
        // jumpTimer negative.
        if (jumpTimer >= 1) {
            vel += Character.Inst.GetJumpVector(new Vector2(jumpVector.x * facing, jumpVector.y));
            jumpTimer = 0;
        }

        if (doSpell) {
            vel += Character.Inst.GetSpellKnockBack(new Vector2(spellKnockBack.x * facing, spellKnockBack.y));
            doSpell = false;
        }


        rb.linearVelocity = vel;

        lastOnGroundTime += Time.fixedDeltaTime;
        spellCooldown -= Time.fixedDeltaTime;
        jumpTimer -= Time.fixedDeltaTime;
    }

    /// <summary>
    /// Counts overlapping trigger colliders of any kind; entries and exits must pair for the count
    /// to return to zero.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other) {
        platformDetected += 1;
    }

    private void OnTriggerExit2D(Collider2D other) {
        platformDetected -= 1;
    }
}
