/*
 * Editor-created potion asset: a display title, a base sprite with overlay sprites, and the
 * effects it applies, exposed read-only.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Potion", menuName = "Potion", order = 100)]
public class Potion : ScriptableObject {
    [SerializeField] private PotionEffect[] potionEffects;
    [SerializeField] private Sprite baseSprite;
    [SerializeField] private Sprite[] overlays;
    public string title;
    public IReadOnlyList<PotionEffect> PotionEffects => potionEffects;
    public Sprite BaseSprite => baseSprite;
    public Sprite[] Overlays => overlays;
}
