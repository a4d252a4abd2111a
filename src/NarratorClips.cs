/*
 * Narration assets form a tree: a single clip, a list that joins its children's clips in order, or
 * a choice that plays one child. Each ExtractClips call first records a use in ClipStats, so every
 * node reached during a walk is counted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "NarratorClip", menuName = "NarratorClip", order = 100)]
public class NarratorClip : NarratorClips {
    [SerializeField] private AudioClip clip;
    [SerializeField, TextArea] private string caption;
    [SerializeField] private Speaker actor;

    public AudioClip Clip => clip;
    public string Caption => caption;
    public Speaker Actor => actor;

    protected override List<(AudioClip, string, Speaker)> ExtractClipsInternal() {
        return new List<(AudioClip, string, Speaker)> { (Clip, Caption, Actor) };
    }
}

/// <summary>
/// Callers use ExtractClips, not ExtractClipsInternal, so that the use count is kept.
/// </summary>
public abstract class NarratorClips : ScriptableObject {
    protected abstract List<(AudioClip, string, Speaker)> ExtractClipsInternal();

    public List<(AudioClip, string, Speaker)> ExtractClips() {
        ClipStats.Inst.AddCount(this);
        return ExtractClipsInternal();
    }
}

[CreateAssetMenu(fileName = "NarratorClipsList", menuName = "NarratorClipsList", order = 100)]
public class NarratorClipsList : NarratorClips {
    [SerializeField] List<NarratorClips> clips;

    protected override List<(AudioClip, string, Speaker)> ExtractClipsInternal() {
        return clips.SelectMany(x => x.ExtractClips()).ToList();
    }
}

[CreateAssetMenu(fileName = "NarratorClipsChoice", menuName = "NarratorClipsChoice", order = 100)]
public class NarratorClipsChoice : NarratorClips {
    [SerializeField] NarratorClips[] choices;

    protected override List<(AudioClip, string, Speaker)> ExtractClipsInternal() {
        // An empty choice returns no clips and counts no child.
        if (choices.Length == 0) return new List<(AudioClip, string, Speaker)>();
        // Picks at random among the children used least so far. For example, with counts 2, 0 and
        // 0, one of the two unused children is chosen.
        var choice = choices.GroupBy(x => ClipStats.Inst.GetCount(x)).MinBy(x => x.Key).ToList().PickRandom();
        return choice.ExtractClips();
    }
}
