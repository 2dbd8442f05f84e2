/*
 * Reveals a stack of intro objects, one per new touch. Reset shows only the first Sequence element
 * and hides PuzzleElements, and each touch that begins shows the next element without hiding the
 * earlier ones. After the last element, it shows every PuzzleElement, writes a role reminder into
 * Disclaimer and deactivates its own GameObject, which stops Update.
 */
using UnityEngine;

// ReSharper disable once InconsistentNaming
public class TapToBuild : MonoBehaviour
{
    public GameObject[] Sequence;
    public GameObject[] PuzzleElements;

    public UnityEngine.UI.Text Disclaimer;

    private int _index;

    private void Start()
    {
        Reset();
    }

    private void Update()
    {
        // Once _index reaches the end of Sequence, further touches are ignored.
        if (_index >= Sequence.Length) return;
        if (Input.touchCount == 0) return;

        if (Input.touches[0].phase == TouchPhase.Began)
        {
            AdvanceSequence();
        }
    }

    private void Reset()
    {
        _index = 0;
        for (var i = 0; i < Sequence.Length; i++)
            Sequence[i].SetActive(i == 0);
        foreach (var t in PuzzleElements)
            t.SetActive(false);
    }

    private void AdvanceSequence()
    {
        if (++_index < Sequence.Length)
        {
            Sequence[_index].SetActive(true);
        }
        else
        {
            foreach (var t in PuzzleElements)
                t.SetActive(true);
            // A role other than Deaf, Blind or Mute gets an empty disclaimer.
            Disclaimer.text = GlobalSettings.MonkeyType == MonkeyType.Deaf
                ? "Reminder: YOU ARE DEAF. Adjust volume. Safety first. This screen is for your eyes only."
                : GlobalSettings.MonkeyType == MonkeyType.Blind
                    ? "Reminder: YOU ARE BLIND. Turn around or close your eyes. Headphones required at all times."
                    : GlobalSettings.MonkeyType == MonkeyType.Mute
                        ? "Reminder: NO SPEAKING. This screen is for your eyes only. Headphones may be useful."
                        : string.Empty;
            gameObject.SetActive(false);
        }
    }
}
