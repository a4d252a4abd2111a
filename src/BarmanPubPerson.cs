/*
 * When pressed, it asks the current pub (if there is one) to offer the barman choice and marks
 * itself chosen.
 */
using UnityEngine;

public class BarmanPubPerson : PubPerson
{
    protected override void OnPressed()
    {
        Pub.CurrentPub?.OfferBarmanChoice();
        AlreadyChosen = true;
    }
}
