/*
 * Confirm asks the current networked player to quit; Cancel only hides the panel. Both buttons
 * must be assigned before Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitPanel : MonoBehaviour
{
    public Button ConfirmButton;
    public Button CancelButton;

    private void Awake()
    {
        ConfirmButton.onClick.AddListener(() =>
        {
            GlobalSettings.NetworkedMonkey.Quit();
        });

        CancelButton.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
