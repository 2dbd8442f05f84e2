/*
 * Wraps a TextWriter so the panel's active state drives the message sequence. Enabling the panel
 * restarts the messages from the first one, and the writer's skip or finish events deactivate the
 * panel. SetupText must run before enabling, since the restart reads the message list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextWriterPanel : MonoBehaviour
{
    public TextWriter TextWriter;

    #region event subscriptions

    private void Awake()
    {
        TextWriter.OnSkipButton += () => { gameObject.SetActive(false); };
        TextWriter.OnFinishedWritingAllText += () => { gameObject.SetActive(false); };
    }

    private void OnEnable()
    {
        TextWriter.ResetAndStart();
    }

    #endregion

    public void SetupText(IList<string> text, int textSize = 100, float lineSpacing = 0.8f)
    {
        TextWriter.SetupText(text);
        TextWriter.SetDefaultFontSize(textSize, lineSpacing);
    }

    public void HideSkipButtonWhileTextAppearing(bool flag)
    {
        TextWriter.HideSkipButtonWhileTextAppearing(flag);
    }
}
