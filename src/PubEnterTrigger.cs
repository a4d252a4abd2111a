/*
 * On the first trigger contact, removes itself, plays the door sound and cross-fades to a
 * billboard built from a pub popped off the pub pool.
 */
using UnityEngine;

public class PubEnterTrigger : MonoBehaviour {
    private bool _activated;

    private void OnTriggerEnter2D(Collider2D other) {
        if (_activated) {
            return;
        }

        _activated = true;

        Destroy(gameObject);
        AudioSourceManager.Sfx.openDoorSound.Play();

        CrossFader.Inst.CrossFade(() => { TownCamera.SpawnBillboard(ContentPools.Inst.PubPool.Pop().gameObject); });
    }
}
