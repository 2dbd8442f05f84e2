/*
 * Lets the player choose one of three senses. A click hides all three buttons so no second choice
 * can be made, stores it in GlobalSettings.MonkeyType and forwards the request to the networked
 * player, which must already be set in GlobalSettings.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SenseSelectionController : MonoBehaviour
{
    public Button ChooseDeaf;
    public Button ChooseBlind;
    public Button ChooseMute;

    void Start()
    {
        ChooseDeaf.onClick.AddListener(() =>
        {
            RequestMonkeyType(MonkeyType.Deaf);
        });

        ChooseBlind.onClick.AddListener(() =>
        {
            RequestMonkeyType(MonkeyType.Blind);
        });

        ChooseMute.onClick.AddListener(() =>
        {
            RequestMonkeyType(MonkeyType.Mute);
        });
    }

    void RequestMonkeyType(MonkeyType monkeyType)
    {
        Debug.Log($"Chosen {monkeyType}");
        ChooseDeaf.gameObject.SetActive(false);
        ChooseBlind.gameObject.SetActive(false);
        ChooseMute.gameObject.SetActive(false);
        GlobalSettings.MonkeyType = monkeyType;
        GlobalSettings.NetworkedMonkey.RequestMonkeyType(monkeyType);
    }
}
