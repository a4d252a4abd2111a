/*
 * Adds MonoBehaviour helpers: one gathers components from an object and its children, including
 * inactive ones, with duplicates removed; the other destroys an object after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class MonoBehaviourExtensions {
    public static IEnumerable<T> GetComponentsTransitive<T>(this MonoBehaviour self) {
        // GetComponentsInChildren also returns the object's own components, and Union removes
        // these repeats.
        return self.GetComponents<T>().Union(self.GetComponentsInChildren<T>(true));
    }

    private static IEnumerator DelayedDestroyRoutine(GameObject self, float time) {
        yield return new WaitForSeconds(time);
        Object.Destroy(self);
    }

    public static void DelayedDestroy(this MonoBehaviour self, float time) {
        // The coroutine runs on self, so it stops, and the destroy is skipped, if that component
        // is destroyed or its object is deactivated first.
        self.StartCoroutine(DelayedDestroyRoutine(self.gameObject, time));
    }
}
