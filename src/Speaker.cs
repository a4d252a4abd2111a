using UnityEngine;

/// <summary>
/// Lists the two speakers: Narrator and GrandWizard.
/// </summary>
public enum Speaker
{
    Narrator,
    GrandWizard
}
