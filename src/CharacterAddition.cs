/*
 * Shows or hides this object when an addition is toggled by name. A call whose title differs from
 * this object's title is ignored.
 */
using UnityEngine;

public class CharacterAddition : MonoBehaviour
{
    [SerializeField] protected string title;

    public virtual void SetAddition(string title, bool value)
    {
        if (title != this.title)
        {
            return;
        }
        gameObject.SetActive(value);
    }
}
