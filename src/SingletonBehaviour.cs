/*
 * Registers the first instance of each subclass as Inst; later instances log a warning and destroy
 * their GameObject. Subclasses initialise in OnAwake, which runs only for the registered instance.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T> {
    public static T Inst { get; private set; }

    public void Awake() {
        if (Inst != null) {
            Debug.LogWarning("Singleton is already registered.");
            Destroy(gameObject);
            return;
        }

        Inst = (T)this;
        OnAwake();
    }

    protected virtual void OnAwake() { }
}
