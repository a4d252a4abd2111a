/*
 * A clickable pub patron that opens one potion offer; it is disabled after its single use and
 * while any offer is open.
 */
using UnityEngine;

public class PubPerson : Button {
    protected bool AlreadyChosen = false;
    public override bool IsEnabled => !AlreadyChosen && Pub.CurrentPub != null && !Pub.CurrentPub.Choosing;

    protected override void OnPressed() {
        Pub.CurrentPub?.OfferChoice();
        AudioSourceManager.Sfx.pubInteractSound.Play();
        AlreadyChosen = true;
    }
}
