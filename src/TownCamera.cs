/*
 * Keeps the camera trailing a point ahead of the player on x, moving only forward and easing in
 * each frame, while a sine wave rolls it about z. FixPosition stops the following, tweens to a set
 * point and swaps which wall object is active; UnFixPosition resumes following from the start
 * local position.
 */
using DG.Tweening;
using UnityEngine;

public class TownCamera : SingletonBehaviour<TownCamera>
{
    [Header("References")] [SerializeField]
    private Transform playerCharacter;
    [SerializeField] private GameObject invisibleWallNormal;
    [SerializeField] private GameObject invisibleWallFixed;
    [SerializeField] private Transform fixedPosition;

    [Header("Settings")] [SerializeField] private float lookAhead;

    [SerializeField] private float interpolationSpeed;
    [SerializeField] private float fixCameraInterpolationTime;
    public float rockingAmplitude;
    [SerializeField] private float rockingFrequency;

    [Header("Runtime variables")] [SerializeField]
    private bool isFixed;

    private Vector3 _initialPosition;

    public static void SpawnBillboard(GameObject prefab)
    {
        var instance = Instantiate(prefab, Inst.transform);

        // The distance is where a 14.4-unit-tall plane fills the vertical field of view; each
        // child subtracts 0.001, so newer billboards sit slightly nearer the camera.
        instance.transform.localPosition = new Vector3(0, 0,
            -Inst.transform.childCount * 0.001f +
            14.4f / (2 * Mathf.Tan(Camera.main.fieldOfView * Mathf.Deg2Rad / 2)));
    }

    private void Start()
    {
        _initialPosition = transform.localPosition;
    }

    private void Update()
    {
        // Only moves when behind the target, so the camera never pulls back if the player walks
        // left.
        if (!isFixed && transform.position.x < playerCharacter.position.x + lookAhead)
        {
            var pos = transform.position;
            pos.x = Mathf.Lerp(pos.x, playerCharacter.position.x + lookAhead,
                UsefulMath.FadeOutExp(interpolationSpeed));
            transform.position = pos;
        }

        // The roll angle swings between plus and minus rockingAmplitude degrees, rockingFrequency
        // times per second.
        transform.localRotation = Quaternion.Euler(0, 0,
            Mathf.Sin(Time.timeSinceLevelLoad * 2 * Mathf.PI * rockingFrequency) * rockingAmplitude);
    }

    public void SkipLerp()
    {
        var pos = transform.position;
        pos.x = playerCharacter.position.x + lookAhead;
        transform.position = pos;
    }

    public void FixPosition()
    {
        isFixed = true;
        transform.DOMove(fixedPosition.position, fixCameraInterpolationTime).SetEase(Ease.InOutCubic);
        invisibleWallNormal.SetActive(false);
        invisibleWallFixed.SetActive(true);
    }

    public void UnFixPosition()
    {
        isFixed = false;
        transform.localPosition = _initialPosition;
    }
}
