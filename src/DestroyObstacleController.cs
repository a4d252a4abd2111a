/*
 * Death handler for a breakable obstacle. It plays the projectile-break sound and the particle
 * burst, then destroys the linked narrator trigger object.
 */
using UnityEngine;

public class DestroyObstacleController : MonoBehaviour
{
    public GameObject narratorTrigger;
    [SerializeField] private ParticleSystem particleSystem;

    void Start()
    {
    }

    void Update()
    {
        
    }

    public void OnDeath()
    {
        AudioSourceManager.Sfx.projectileBreakSound.Play();
        particleSystem.Play();
        Destroy(narratorTrigger);
    }
}
