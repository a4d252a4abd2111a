/*
 * Editor-created asset holding one Clip per game sound, from jumping and casting to pub and boss
 * sounds.
 */
using UnityEngine;

[CreateAssetMenu]
public class PlayerGameAudio : ScriptableObject {
    public Clip jumpSound;
    public Clip spellCastSound;
    public Clip takeDamageSound;
    public Clip openDoorSound;
    public Clip drinkSound;
    public Clip projectileBreakSound;
    public Clip bossHurtSound;
    public Clip bossCasting;
    public Clip pubInteractSound;
}
