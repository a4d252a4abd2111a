/*
 * Offers two potions, one in each hand, and lets the mouse pick one. Awake copies a red and a
 * white potion from the pools and randomly swaps which hand holds each. Each frame, the horizontal
 * mouse position leans the two hands in opposite directions. A click while leaning far enough
 * acquires the potion on that side and removes this component, so only one pick is made.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;

public class OfferView : MonoBehaviour {
	[SerializeField] private PotionOffer offer;
	[SerializeField] private TextAnimator textAnimator;
	[SerializeField] private DrinkHand leftHand;
	[SerializeField] private DrinkHand rightHand;
	private float deadZone = 0.25f;

	private void PickPotion(Potion potion) {
		print(potion.title);
		offer.Acquire(potion);
	}
		
	private void Update() {
		var x = Mouse.current.position.value.x / Display.main.renderingWidth;
		// Maps the screen fraction to the range -1..1 at four times the rate. For example, 0.6 of
		// the width gives 0.4, while 0.55 gives 0.2, which falls inside the dead zone and becomes
		// 0.
		x = Mathf.Clamp((x - 0.5f) * 4, -1, 1);
		if (Mathf.Abs(x) < deadZone) x = 0;
		leftHand.Set(x);
		rightHand.Set(-x);
		
		if (Mouse.current.leftButton.wasPressedThisFrame && x != 0 && leftHand.Alpha > 0.95) {
			// A negative lean toward the left picks the left hand's potion.
			PickPotion(x < 0 ? leftHand.potion : rightHand.potion);
			Destroy(this);
		}
	}

	private void Awake() {
		var red = Instantiate(ContentPools.Inst.RedPotionPool.Pop());
		var white = Instantiate(ContentPools.Inst.WhitePotionPool.Pop());
		if (UnityEngine.Random.Range(0, 2) == 1) {
			(red, white) = (white, red);
		}

		leftHand.SetPotion(red);
		rightHand.SetPotion(white);
		// Runs Update once so the hands start in the pose that matches the current mouse position.
		Update();
	}

	private void Start() {
		textAnimator.Begin((Pub.CurrentPub.TalkingToBarman ? ContentPools.Inst.BarmanTextPool : ContentPools.Inst.RegularsTextPool).Pop(), 2);
	}
}
