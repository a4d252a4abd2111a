/*
 * Serializable wrapper that plays its audio resource through the shared AudioSourceManager.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class Clip
{
    [SerializeField] private AudioResource clip;

    public void Play()
    {
        AudioSourceManager.Inst.PlaySound(clip);
    }
}
