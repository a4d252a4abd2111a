/*
 * Leaves the pub through a cross-fade; it is enabled only after a potion was chosen and while no
 * offer is open.
 */
using UnityEngine;

public class PubBackButton : Button {
    public override bool IsEnabled => Pub.CurrentPub?.CanExitPub == true && Pub.CurrentPub.Choosing == false;

    protected override void OnPressed() {
        AudioSourceManager.Sfx.openDoorSound.Play();
        CrossFader.Inst.CrossFade(() => { Pub.CurrentPub?.ExitPub(); });
    }
}
