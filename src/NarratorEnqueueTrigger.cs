/*
 * When any 2D collider first enters, queues its narration clips and destroys its own game object,
 * so it fires once.
 */
using UnityEngine;

public class NarratorEnqueueTrigger : MonoBehaviour
{
    private bool _activated = false;
    [SerializeField] private NarratorClips clips;
    
    private void OnTriggerEnter2D(Collider2D other) {
        if (_activated) return;
        if (clips != null) {
            NarratorPlayer.Inst.Enqueue(clips);
        }

        _activated = true;
        Destroy(gameObject);
    }
}
