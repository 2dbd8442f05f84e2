/*
 * Runs the failed-puzzle screen. On Start it plays a fail sound for the Blind role only, shows the
 * challenge's time limit, prepares the tips panel and picks a random remark from a pool chosen by
 * difficulty. Menu and Replay both go through GlobalSettings.NetworkedMonkey; Replay re-requests
 * the current challenge id and difficulty. If a touch is already down when the screen starts, the
 * Protection object stays active until Update sees that no fingers remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class PuzzleFailedController : NetworkBehaviour
{
    public Button MenuButton;
    public Button ReplayPuzzleButton;
    public AudioClip TestFail;
    public Text TimeLimit;
    public Text Tip;

    public Button TipsButton;
    public TextWriterPanel TextWriterPanel;

    public GameObject Protection;
    private bool _protected;

    private void Start()
    {
        if (GlobalSettings.MonkeyType == MonkeyType.Blind)
        {
            GetComponent<AudioSource>().PlayOneShot(TestFail);
        }
        if (Input.touchCount > 0)
        {
            Protection.SetActive(true);
            _protected = true;
        }
        // The colon is escaped because it is literal text in a TimeSpan custom format. A 95-second
        // limit shows as 1:35; hours are dropped, so 3700 seconds would show as 1:40.
        TimeLimit.text = string.Format("(Time limit for this test is {0:m\\:ss})",
            TimeSpan.FromSeconds(ChallengeManager.CurrentChallengeTimeLimit));

        // The panel is set up here on every Start, but its object is only activated by the tips
        // button.
        TextWriterPanel.SetupText(Dialogue.TipsForSuccess, 80, 0.64f);
        TipsButton.onClick.AddListener(() =>
        {
            TextWriterPanel.gameObject.SetActive(true);
        });
        
        MenuButton.onClick.AddListener(() => { ChangeScene("Intro_4_Simplified_Menu"); });
        ReplayPuzzleButton.onClick.AddListener(Replay);

        // Easy gets the gentler remarks.
        if (ChallengeManager.CurrentDifficulty == Difficulty.Easy)
            Tip.text = KindFailedRemarks.SelectRandomElement();
        else
            Tip.text = FailedRemarks.SelectRandomElement();
    }

    private void Update()
    {
        // Both steps happen once: clearing _protected stops the check from firing again on later
        // frames.
        if (_protected && Input.touchCount == 0)
        {
            _protected = false;
            Protection.SetActive(false);
        }
    }

    private void ChangeScene(string sceneName)
    {
        GlobalSettings.NetworkedMonkey.RequestScene(sceneName);
    }
    
    /// <summary>
    /// Replay sends the same challenge id and difficulty back through the networked player rather
    /// than loading a scene directly.
    /// </summary>
    private void Replay()
    {
        GlobalSettings.NetworkedMonkey.RequestChallenge(ChallengeManager.CurrentChallengeId, ChallengeManager.CurrentDifficulty);
    }

    /// <summary>
    /// The role-switch hint appears twice, so it fills two of the five entries the random pick
    /// draws from.
    /// </summary>
    private static readonly List<string> KindFailedRemarks = new List<string>
    {
        "Click replay to try again with different role.",
        "Click replay to try again with different role.",
        "Remember to communicate everything you see and hear.",
        "Always ask your collaborators what they need.",
        "Find ways to communicate."
    };

    private static readonly List<string> FailedRemarks = new List<string>
    {
        "Click replay to switch roles.\nMaybe that will help.",
        "Your performance in this challenge has been noted.",
        "You can probably do better.",
        "How about we pretend this one didn't happen?",
        "We'll ignore this result of you promise to try harder.",
        "Nobody is judging you, but your species'\nfate does depend on your performance.",
        "E and F are for effort.",
        "That was valiant, despite the result.",
        "Have you considered more fruitful uses of your time?"
    };
}
