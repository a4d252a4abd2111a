/*
 * Keeps idle AudioSources on a stack. Rent pops one, or instantiates a new prefab copy under this
 * object when the stack is empty; Return pushes the source back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioSourcePool : SingletonBehaviour<AudioSourcePool>
{
    [SerializeField] private AudioSource audioSourcePrefab;
    private readonly Stack<AudioSource> _audioSources = new();

    public void Return(AudioSource source)
    {
        // A second return of the same source throws, since otherwise it could be popped and handed
        // to two renters at once.
        if (_audioSources.Contains(source))
        {
            throw new ArgumentException();
        }
        _audioSources.Push(source);
    }

    public AudioSource Rent()
    {
        return _audioSources.Count == 0
            ? Instantiate(audioSourcePrefab, transform)
            : _audioSources.Pop();
    }
}
