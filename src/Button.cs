/*
 * Tracks mouse hover and press on this object and reports them through serialized events. Update
 * compares cached hover and enabled values with the current ones and fires hoverChanged or
 * enableChanged only when a value changes. Releasing the mouse on an enabled button fires pressed,
 * then calls the OnPressed hook.
 */
using UnityEngine;
using UnityEngine.Events;

public class Button : MonoBehaviour
{
    [SerializeField] private UnityEvent<bool> enableChanged;
    [SerializeField] private UnityEvent<bool> hoverChanged;
    [SerializeField] private UnityEvent pressed;

    private bool _isEnabled;
    private bool _isHover;
    public bool IsHover { get; private set; }
    public bool IsPressed { get; private set; }
    public virtual bool IsEnabled => true;

    protected virtual void OnPressed()
    {
    }

    /// <summary>
    /// Both caches start false, so listeners first hear disabled and not hovered. If IsEnabled is
    /// true, the next Update fires enableChanged(true).
    /// </summary>
    private void Start()
    {
        enableChanged.Invoke(_isEnabled);
        hoverChanged.Invoke(_isHover);
    }

    private void OnMouseEnter()
    {
        IsHover = true;
    }

    private void OnMouseExit()
    {
        IsHover = false;
    }

    private void OnMouseDown()
    {
        IsPressed = true;
    }

    private void OnMouseUp()
    {
        // The press ends even when disabled; only the events are skipped.
        IsPressed = false;
        if (!IsEnabled)
        {
            return;
        }
        pressed.Invoke();
        OnPressed();
    }


    private void Update()
    {
        // A disabled button drops hover and press, so listeners see hover go off in the same
        // frame.
        if (!IsEnabled)
        {
            IsPressed = false;
            IsHover = false;
        }

        if (_isHover != IsHover)
        {
            _isHover = IsHover;
            hoverChanged.Invoke(_isHover);
        }

        if (_isEnabled != IsEnabled)
        {
            _isEnabled = IsEnabled;
            enableChanged.Invoke(_isEnabled);
        }
    }
}
