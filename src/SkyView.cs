/*
 * Sets the sky shader's _Progress from how far the player has moved between two markers, and never
 * lets it go backward.
 */
using UnityEngine;

public class SkyView : MonoBehaviour {
   [SerializeField] private Transform startMarker;
   [SerializeField] private Transform endMarker;
   [SerializeField] private Renderer skyRenderer;

   [SerializeField] private int lastGradient;
   private static readonly int Progress = Shader.PropertyToID("_Progress");

   private float _maxProgress = 0;

    private void Update() {
        var pos = PlatformingController.Inst.transform.position.x;
        var start = startMarker.position.x;
        var end = endMarker.position.x;

        // Position is mapped to 0–1 between the markers and scaled by lastGradient; halfway with a
        // lastGradient of 4 gives 2.
        float thisProgress = Mathf.Clamp01((pos - start) / (end - start)) * lastGradient;

        // Keeping the maximum means walking back never rewinds the sky.
        _maxProgress = Mathf.Max(_maxProgress,   thisProgress);

        skyRenderer.material.SetFloat(Progress, _maxProgress);
    }
}
