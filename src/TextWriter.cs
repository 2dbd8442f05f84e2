using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a list of messages one at a time, revealing each letter by letter. Next completes a
/// half-typed message before advancing, and finishing the last message raises
/// OnFinishedWritingAllText.
/// </summary>
public class TextWriter : MonoBehaviour
{    
    public Button PreviousMessageButton;
    public Button QuitButton;
    public Button FastForwardMessageButton; // Optional.
    public Button NextMessageButton;
    public Text Text;

    //Skip button not disabled by default.
    //This is mainly to accommodate the camera/projector scenes in which we don't want players to skip while the
    //directions text are appearing
    private bool _textAppearing;

    private System.Collections.Generic.IList<string> _messages;
    private int _currentIndex = -1; // This starts at -1 so that the directions fade in when the masterpanel is opened.

    public event Action OnFinishedWritingAllText;
    public event Action OnSkipButton;

    private bool _hideSkipCloseButtonWhileTextAppearing;

    public void SetupText(System.Collections.Generic.IList<string> text)
    {
        _messages = text;
    }

    private void Awake()
    {
        Text.text = string.Empty;
        NextMessageButton.onClick.AddListener(Next);
        if (FastForwardMessageButton != null)
            FastForwardMessageButton.onClick.AddListener(FastForward);
        PreviousMessageButton.onClick.AddListener(Previous);
        QuitButton.onClick.AddListener(() => StartCoroutine(InvokeAfterClick(OnSkipButton)));
    }

    private void Start()
    {
    }

    /// <summary>
    /// Delays the callback 0.2 s, likely so the click feedback can play before listeners close the
    /// panel.
    /// </summary>
    private IEnumerator InvokeAfterClick(Action action)
    {
        yield return new WaitForSeconds(0.2f);
        action?.Invoke();
    }

    public void ResetAndStart()
    {
        _currentIndex = -1;
        Next();
    }

    private void Previous()
    {
        StopAllCoroutines();

        // Expects _currentIndex > 0. The Previous image is only enabled in that case, but the
        // button may still be clickable.
        _currentIndex--;
        StartCoroutine(MakeTextAppear(_messages[_currentIndex]));

        SetNavigationButtonVisibility(false);
    }

    private void Next()
    {
        StopAllCoroutines();
        // A first press while text is still typing only shows the whole message. A second press
        // moves to the next one.
        if (_currentIndex >= 0 &&  Text.text != _messages[_currentIndex])
        {
            Text.text = _messages[_currentIndex];
            SetNavigationButtonVisibility(true);
        }
        else
        {            
            _currentIndex++;
            // Moving past the last message ends the sequence instead of indexing out of range.
            StartCoroutine(_currentIndex == _messages.Count ? InvokeAfterClick(OnFinishedWritingAllText) : MakeTextAppear(_messages[_currentIndex]));
            SetNavigationButtonVisibility(false);
        }
    }

    //fast-forward to the full length of message1 before ceasing the coroutine.
    private void FastForward()
    {
        StopAllCoroutines();
        if (_currentIndex < 0 || Text.text == _messages[_currentIndex]) return;

        Text.text = _messages[_currentIndex];
        SetNavigationButtonVisibility(true);
    }

    private void SetNavigationButtonVisibility(bool visibility)
    {
        PreviousMessageButton.GetComponent<Image>().enabled = visibility && _currentIndex > 0;
        // Next stays visible on the last message, because pressing it there ends the sequence.
        NextMessageButton.GetComponent<Image>().enabled = visibility && _currentIndex < _messages.Count;

        // Skip hiding only happens when enabled; otherwise the quit button keeps whatever state it
        // has.
        if (_hideSkipCloseButtonWhileTextAppearing) 
            QuitButton.gameObject.SetActive(visibility);
    }

    /// <summary>
    /// Reveals the letters of a string, character by character. Has built in support for a small number of rich text tags.
    /// </summary>
    private IEnumerator MakeTextAppear(string textToAppear)
    {
        // This implementation separates the original string into smaller strings of only the visible characters
        // it then combines those strings to form the entire string we want to display.
        var stackPosition = new System.Collections.Generic.List<int>();
        var stackTagLength = new System.Collections.Generic.List<int>();

        stackPosition.Add(textToAppear.Length);
        stackTagLength.Add(0);

        for (int i = 0; i < textToAppear.Length; i++)
        {
            // Each opening rich text tag pushes the position of its closing tag. A tag with a
            // value such as <color=...> is closed by the name before '=', so "</color=" becomes
            // "</color>". A missing '>' or closing tag breaks this.
            while (textToAppear[i] == '<' && textToAppear[i + 1] != '/')
            {
                int end = textToAppear.IndexOf(">", i + 1, StringComparison.Ordinal);
                string tag = string.Format("</{0}", textToAppear.Substring(i + 1, end - i));

                if (tag.Contains("="))
                {
                    tag = string.Format("{0}>", tag.Substring(0, tag.IndexOf("=", StringComparison.Ordinal)));
                }

                int next = textToAppear.IndexOf(tag, i + 1, StringComparison.Ordinal);
                stackPosition.Add(next);
                stackTagLength.Add(tag.Length);
                i = end;
            }

            // When the cursor reaches a closing tag, the cursor skips over it and that tag is
            // popped. The bottom entry, the string length, is never popped.
            while (i == stackPosition.Last() && stackPosition.Count > 1)
            {
                stackPosition.RemoveAt(stackPosition.Count - 1);
                i += stackTagLength.Last();
                stackTagLength.RemoveAt(stackTagLength.Count - 1);
            }
            // A closing tag at the very end leaves nothing more to reveal.
            if (i >= textToAppear.Length)
                break;
            var sb = new System.Text.StringBuilder();
            // Everything after the cursor stays in the string as fully transparent colour so the
            // layout of the final text is fixed from the first frame and words never jump between
            // lines.
            sb.Append(string.Format("{0}<color=#ffffff00>{1}</color>", textToAppear.Substring(0, i + 1), textToAppear.Substring(i + 1, stackPosition.Last() - (i+1))));
            // Reopens each still-open tag from innermost outward, then hides the rest of its span.
            for (int j = 0; j < stackPosition.Count - 1; j++)
            {
                int tagPos = stackPosition[stackPosition.Count - 1 - j];
                int next = stackPosition[stackPosition.Count - 2 - j];
                int tagLength = stackTagLength[stackPosition.Count - 1 - j];
                sb.Append(string.Format("{0}<color=#ffffff00>{1}</color>", textToAppear.Substring(tagPos, tagLength), textToAppear.Substring(tagPos + tagLength, (next - (tagPos + tagLength)))));
            }

            Text.text = sb.ToString();

            yield return new WaitForSeconds(0.02f); //duration of the delay when text shows up

        }
       
        Text.text = textToAppear;

        SetNavigationButtonVisibility(true);
    }

    public void SetDefaultFontSize(int size, float lineSpacing)
    {
        Text.fontSize = size;
        Text.lineSpacing = lineSpacing;
    }

    public void HideSkipButtonWhileTextAppearing(bool flag)
    {
        _hideSkipCloseButtonWhileTextAppearing = flag;
    }
}
