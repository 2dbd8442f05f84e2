/*
 * Runs the headphone check: Start makes a five-digit code, the play button hands it to
 * AlphaNumericReader.PlayCode, and each code the keypad reports is compared with it; a match swaps
 * the pre-test view for the post-test view, records the pass and marks this player ready for the
 * menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AttachHeadphonesSceneController : MonoBehaviour
{
    public PinCode PinCode;
    public Button PlayCodeButton;
    public AlphaNumericReader AlphaNumericReader;
    public Text Text;
    private string _code;
    public GameObject PreTestView;
    public GameObject PostTestView;

    void Start()
    {
        _code = CodeGenerator.GenerateNumberCode(5);

        PinCode.OnCodeChanged += OnKeyPadCodeChanged;

        PlayCodeButton.onClick.AddListener(() =>
        {
            AlphaNumericReader.PlayCode(_code);
        });
    }

    void OnKeyPadCodeChanged(string code)
    {
        if (code != _code)
        {
            // A wrong entry empties the keypad so the player starts over.
            PinCode.ClearCode();
        }
        else
        {
            PreTestView.SetActive(false);
            PostTestView.SetActive(true);
            GlobalSettings.PassedHeadphoneCheck = true;
            GlobalSettings.NetworkedMonkey.SetAsReadyForScene("Intro_4_Simplified_Menu");
        }
    }
}
