/*
 * Hands out content in random order from serialized lists, refilling a working list from the full
 * list whenever it runs empty. A scene singleton exposes one pool of pubs, two of potions and two
 * of text lines. ContentPool reads components off prefab GameObjects, while ContentPoolS holds the
 * values directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ContentPools : SingletonBehaviour<ContentPools>
{
    [SerializeField] private ContentPool<Pub> pubPool;
    [SerializeField] private ContentPoolS<Potion> whitePotionPool;
    [SerializeField] private ContentPoolS<Potion> redPotionPool;
    [SerializeField] private ContentPoolS<string> barmanTextPool;
    [SerializeField] private ContentPoolS<string> regularsTextPool;

    public ContentPool<Pub> PubPool => pubPool;
    public ContentPoolS<Potion> WhitePotionPool => whitePotionPool;
    public ContentPoolS<Potion> RedPotionPool => redPotionPool;
    public ContentPoolS<string> BarmanTextPool => barmanTextPool;
    public ContentPoolS<string> RegularsTextPool => regularsTextPool;
}

[Serializable]
public class ContentPool<T>
{
    [SerializeField] private List<GameObject> initialPool;

    /// <summary>
    /// Starts empty, so the first Pop builds it, and Pop rebuilds it only when it is empty.
    /// </summary>
    private List<T> _remaining = new();


    public T Pop()
    {
        if (_remaining.Count == 0)
        {
            _remaining = initialPool.Select(x => x.GetComponent<T>()).ToList();
        }

        return _remaining.PopRandom();
    }
}

[Serializable]
public class ContentPoolS<T>
{
    [SerializeField] private List<T> initialPool;

    private List<T> _remaining = new();

    public T Pop()
    {
        if (_remaining.Count == 0)
        {
            // Works on a copy, so popping never shrinks the serialized list.
            _remaining = initialPool.ToList();
        }

        return _remaining.PopRandom();
    }
}
