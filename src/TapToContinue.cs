/*
 * Steps through Sequence panels with the OK button: each click hides the current panel and shows
 * the next, and after the last panel it activates every Other object and deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once InconsistentNaming
public class TapToContinue : MonoBehaviour
{
    public Button OkButton;
    public GameObject[] Sequence;
    public GameObject[] Other;

    private int _index;

    private void Start()
    {
        OkButton.onClick.AddListener(AdvanceSequence);
        Reset();
    }

    private void Update()
    {
    }

    private void Reset()
    {
        OkButton.gameObject.SetActive(true);
        _index = 0;
        for (var i = 0; i < Sequence.Length; i++)
            Sequence[i].SetActive(i == 0);
        foreach (var t in Other)
            t.SetActive(false);
    }

    private void AdvanceSequence()
    {
        // With an empty Sequence, the first click indexes Sequence[0] and throws.
        Sequence[_index].SetActive(false);
        if (++_index < Sequence.Length)
        {
            Sequence[_index].SetActive(true);
        }
        else
        {
            foreach (var t in Other)
                t.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
