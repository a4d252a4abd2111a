/*
 * Each Damage call removes one health and fires onHit. At zero or below it fires onDeath and, if
 * delete is set, destroys the object; with delete off, every later hit fires onDeath again.
 */
using UnityEngine;
using UnityEngine.Events;

public class Damageable : MonoBehaviour
{
    public int health;
    [SerializeField] private UnityEvent onHit;
    [SerializeField] private UnityEvent onDeath;
    [SerializeField] private bool delete = true;

    public void Damage()
    {
        health--;
        onHit.Invoke();
        if (health <= 0)
        {
            onDeath.Invoke();
            if (delete)
            {
                Destroy(gameObject);
            }
        }
    }
}
