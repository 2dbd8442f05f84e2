/*
 * Runs the solved-puzzle screen with the same pattern as the failed screen: a success sound for
 * the Blind role only, a Protection overlay held until carried-over touches lift, a tips panel,
 * networked Menu and Replay buttons, and a random tip chosen by difficulty, plus the last puzzle
 * time. Update also watches for a hidden gesture of six alternating corner taps, bottom-left then
 * top-right, that calls UserDataController.WipeScores and vibrates the device.
 */
using System;
using System.Collections.Generic;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class PuzzleSolvedController : NetworkBehaviour
{
    public Button MenuButton;
    public Button ReplayPuzzleButton;
    public Text TimeTaken;
    public Text Tip;

    public Button TipsButton;
    public TextWriterPanel TextWriterPanel;

    public AudioClip TestSuccess;

    public GameObject Protection;
    private bool _protected;

    /// <summary>
    /// Counts consecutive correct corner taps. An even value expects the bottom-left zone and an
    /// odd value the top-right zone, and any other released tap resets it to 0.
    /// </summary>
    private int _wipesScoresHack;

    private void Start()
    {
        if (GlobalSettings.MonkeyType == MonkeyType.Blind)
        {
            GetComponent<AudioSource>().PlayOneShot(TestSuccess);
        }
        if (Input.touchCount > 0)
        {
            Protection.SetActive(true);
            _protected = true;
        }
        TextWriterPanel.SetupText(Dialogue.TipsForSuccess, 80, 0.64f);
        TipsButton.onClick.AddListener(() =>
        {
            TextWriterPanel.gameObject.SetActive(true);
        });

        MenuButton.onClick.AddListener(() => { GlobalSettings.NetworkedMonkey.RequestScene("Intro_4_Simplified_Menu"); });
        ReplayPuzzleButton.onClick.AddListener(() => { GlobalSettings.NetworkedMonkey.RequestChallenge(ChallengeManager.CurrentChallengeId, ChallengeManager.CurrentDifficulty); });

        if (ChallengeManager.CurrentDifficulty == Difficulty.Easy)
            Tip.text = HelpfulSolvedTips.SelectRandomElement();
        else
            Tip.text = SolvedTips.SelectRandomElement();

        // LastPuzzleTime is read as seconds and shown as m:ss, so 125 shows as (2:05).
        TimeTaken.text = string.Format("({0:m\\:ss})",
            TimeSpan.FromSeconds(UserDataController.Instance.UserData.LastPuzzleTime));
    }

    private void Update()
    {
        if (_protected && Input.touchCount == 0)
        {
            _protected = false;
            Protection.SetActive(false);
        }
        // Only the first touch is checked, and only in the frame its phase is Ended, so each tap
        // counts once, on release.
        if (Input.touchCount != 0 && Input.touches[0].phase == TouchPhase.Ended)
        {
            // Touch positions are in pixels with the origin at the bottom-left. The bottom-left
            // zone is the leftmost 1/12 of the width and the lowest 1/7 of the height, so on a
            // 1200x700 screen it is x < 100 and y < 100.
            if (_wipesScoresHack % 2 == 0 && Input.touches[0].position.x < Screen.width * 1f / 12f &&
                Input.touches[0].position.y < Screen.height * 1f / 7f)
            {
                // Haptic feedback begins with the third correct tap, when the count is already 2,
                // so the first two taps give no hint.
                if (_wipesScoresHack >= 2)
                    MMVibrationManager.Haptic(HapticTypes.MediumImpact);

                _wipesScoresHack++;
            }
            else if (_wipesScoresHack % 2 == 1 && Input.touches[0].position.x > Screen.width * 11f / 12f &&
                     Input.touches[0].position.y > Screen.height * 6f / 7f)
            {
                // Odd counts need the top-right zone, above 11/12 of the width and 6/7 of the
                // height, which on a 1200x700 screen is x > 1100 and y > 600.
                if (_wipesScoresHack >= 2)
                    MMVibrationManager.Haptic(HapticTypes.MediumImpact);

                _wipesScoresHack++;
            }
            else
            {
                // A tap anywhere else, or in the wrong corner for the current count, restarts the
                // sequence from zero.
                _wipesScoresHack = 0;
            }
        }

        // Six means three bottom-left/top-right pairs in a row; this runs every frame, but the
        // count only changes on a tap release.
        if (_wipesScoresHack != 6) return;
        UserDataController.Instance.WipeScores();
        // Resetting the count means a further wipe needs the full six-tap sequence again.
        _wipesScoresHack = 0;
        Handheld.Vibrate();
    }

    private static readonly List<string> HelpfulSolvedTips = new List<string>
    {
        "Clicking replay will assign you a different role.",
        "Always try to communicate everything you see and hear.",
        "Tip: Clicking the lightbulb will display more tips.",
        "Group video chat on a computer or other device\nlets you play with people in another location."
    };

    /// <summary>
    /// Starts with the same four lines as HelpfulSolvedTips, then adds the remarks used only
    /// outside Easy.
    /// </summary>
    private static readonly List<string> SolvedTips = new List<string>
    {
        "Clicking replay will assign you a different role.",
        "Always try to communicate everything you see and hear.",
        "Tip: Clicking the lightbulb will display more tips.",
        "Group video chat on a computer or other device\nlets you play with people in another location.",
        "Remember: there are only winners.\nThe rest have been exterminated.",
        "Time taken is not your only measurable quality.",
        "Have others done better? Yes. Does it matter? Probably.",
        "Your species will not be eradicated just yet.\nContinue the progress to continue the reprieve.",
        "Your performance in this challenge has been noted.",
        "Have you considered applying to NASA?",
        "We exist as frequencies. Awareness is a constant.",
        "It is time to take flow to the next level.",
        "Flow is the driver of purpose. By awakening, we grow.",
        "Self-actualization requires exploration.",
        "Wonder is the driver of being. Sharing is a constant.",
        "Power is the knowledge of sharing, and of us.",
        "We vibrate, we live, we are reborn.",
        "By unveiling, we exist. This myth never ends.",
        "Existence is the driver of growth.",
        "To walk the journey is to become one with it.",
        "Lifeform, look within and inspire yourself.",
        "Inseparability is a constant. This quest never ends.",
        "Where there is turbulence, peace cannot thrive.",
        "To traverse the story is to become one with it.",
        "The multiverse is approaching a tipping point.",
        "It is in flowering that we are aligned."
    };
}
