/*
 * Counts plays per NarratorClips key. An unseen key reads as zero, and AddCount inserts zero
 * before incrementing, so the first call gives 1.
 */
using System.Collections.Generic;

public class ClipStats : SingletonBehaviour<ClipStats>
{
    private readonly Dictionary<NarratorClips, int> _counts = new();

    public int GetCount(NarratorClips clips) => _counts.GetValueOrDefault(clips, 0);

    public void AddCount(NarratorClips clips)
    {
        _counts.TryAdd(clips, 0);
        _counts[clips]++;
    }
}
