/*
 * Types out text over a set time by rebuilding a TextMeshPro string each frame. Characters already
 * reached are shown, the next one fades in through an alpha tag, and the rest stay in the text but
 * invisible. Begin sets the pace and resets the state. Update advances until the text is complete,
 * then raises onFinish once.
 */
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

class TextAnimator : MonoBehaviour {
    readonly StringBuilder _builder = new StringBuilder();
    string _targetText = "";
    [SerializeField] private TextMeshPro target;
    private float _secondsPerCharacter = 0;
    private float _character = 0;
    private bool _isFinished = true;
    [SerializeField] private UnityEvent onFinish;

    public void Begin(string targetText, float time) {
        target.text = "";
        // The pace is per character: 2 seconds over 40 characters gives 0.05 s each.
        _secondsPerCharacter = time / targetText.Length;
        _character = 0;
        _isFinished = false;
        _targetText = targetText;
    }

    public bool IsFinished => _isFinished;

    void Update() {
        if (_isFinished) {
            return;
        }

        // _character is a fractional position; its whole part counts the characters fully shown
        // and its fraction is the alpha of the next one.
        _character += Time.deltaTime / _secondsPerCharacter;

        var startCharNum = Math.Max(0, Mathf.FloorToInt(_character));
        var endCharNum = startCharNum + 1;
        var maxCharNum = _targetText.Length;

        var progress = Mathf.Clamp01(_character - startCharNum);

        _builder.Clear();

        startCharNum = Math.Min(maxCharNum, startCharNum);
        endCharNum = Math.Min(maxCharNum, endCharNum);

        // When the position passes the last character, both indices clamp to the length, which
        // marks completion; this frame still renders the full text.
        if (startCharNum == endCharNum && !_isFinished) {
            _isFinished = true;
            onFinish.Invoke();
        }

        if (startCharNum > 0) {
            _builder.Append(_targetText.Substring(0, startCharNum));
        }

        // Alpha is written as two hex digits, so a progress of 0.5 becomes #80; hiding the
        // remainder with #00 keeps its glyphs in place without showing them.
        _builder.Append($"<alpha=#{Mathf.RoundToInt(progress * 255):X2}>");
        if (endCharNum - startCharNum > 0) {
            _builder.Append(_targetText.Substring(startCharNum, (endCharNum - startCharNum)));
        }

        _builder.Append("<alpha=#00>");
        if (maxCharNum - endCharNum > 0) {
            _builder.Append(_targetText.Substring(endCharNum, (maxCharNum - endCharNum)));
        }


        target.text = _builder.ToString();
    }
}
