/*
 * Damages the first Damageable it hits and is then destroyed. If what it hits has no Damageable,
 * it plays a break sound and is destroyed, unless endureCollisions is set. In every case it is
 * destroyed killAfter seconds after Start.
 */
using UnityEngine;


public class Projectile : MonoBehaviour {
    [SerializeField] private float killAfter;
    public bool endureCollisions = false;

    private void Start() {
        Destroy(gameObject, killAfter);
    }

    private void OnCollisionEnter2D(Collision2D other) {
        // The attached rigidbody is checked first, so a hit on a child collider still reaches a
        // Damageable on the body's object; the collider's own object is the fallback.
        if (other.rigidbody != null && other.rigidbody.TryGetComponent<Damageable>(out var damageable)) {
            damageable.Damage();
            print($"HIT!, HP left: {damageable.health}");

            Destroy(gameObject);

            return;
        }


        if (other.collider.TryGetComponent<Damageable>(out var damageable2)) {
            damageable2.Damage();
            print($"HIT!, HP left: {damageable2.health}");

            Destroy(gameObject);

            return;
        }

        if (!endureCollisions) {
            AudioSourceManager.Sfx.projectileBreakSound.Play();
            Destroy(gameObject);
        }
    }
}
