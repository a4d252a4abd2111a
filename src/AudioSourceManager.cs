/*
 * Plays one-off sounds by renting a pooled AudioSource and starting it. A coroutine then waits
 * until the source stops and hands it back to the pool.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class AudioSourceManager : SingletonBehaviour<AudioSourceManager>
{
    [SerializeField] private PlayerGameAudio sfx;

    private static IEnumerator ReturnAudioSource(AudioSource source)
    {
        yield return new WaitUntil(() => !source.isPlaying);
        // The resource is cleared before the source returns to the pool, so the next renter gets a
        // blank source.
        source.resource = null;
        AudioSourcePool.Inst.Return(source);
    }

    public static PlayerGameAudio Sfx
    {
        get { return Inst.sfx; }
    }

    public void PlaySound(AudioResource sound)
    {
        var rented = AudioSourcePool.Inst.Rent();
        rented.resource = sound;
        rented.Play();
        StartCoroutine(ReturnAudioSource(rented));
    }
}
