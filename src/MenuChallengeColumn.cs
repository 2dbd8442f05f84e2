/*
 * Drives one column of the challenge menu. SetupColumn labels the column and picks each difficulty
 * button's sprite by comparing the stored best time with that difficulty's time limit, and it
 * locks Medium and Hard until Easy is beaten. A click either requests the challenge through the
 * networked player or, for a level beyond the free count without a full purchase, raises
 * OnTriedToAccessUnpaidForLevel. AnimateAfterComplete replays newly earned completions as
 * staggered sprite changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuChallengeColumn : MonoBehaviour
{
    public Text ChallengeNumber;
    public Text ChallengeTitle;
    public Sprite Locked;
    public Sprite Play;
    public Sprite EasyComplete;
    public Sprite MediumComplete;
    public Sprite HardComplete;
    public Sprite UnclickableButton;

    public SenSenseButton EasyButton;
    public SenSenseButton MediumButton;
    public SenSenseButton HardButton;

    /// <summary>
    /// Scale for locked buttons; AnimateAfterComplete reuses it so that a button being unlocked
    /// starts at the locked size.
    /// </summary>
    private const float UnclickableScale = 0.75f;

    public void SetupColumn(int i, Challenge challenge, int bestTime)
    {
        // Index i is zero-based but shown one-based, so column 0 displays #1.
        ChallengeNumber.text = $"<b>#{i + 1}</b>";
        ChallengeTitle.text = $"{challenge.FriendlyName}";

        // A lower best time beats more limits. For example, with limits Easy 300, Medium 200 and
        // Hard 120 and a best time of 180, Easy and Medium count as complete but Hard does not.
        var easyComplete = bestTime <= challenge.TimeLimits[Difficulty.Easy];
        var mediumComplete = bestTime <= challenge.TimeLimits[Difficulty.Medium];
        var hardComplete = bestTime <= challenge.TimeLimits[Difficulty.Hard];

        EasyButton.GetComponent<ButtonWithImage>().SetImage(easyComplete ? EasyComplete : Play);
        MediumButton.GetComponent<ButtonWithImage>().SetImage(mediumComplete ? MediumComplete : Play);
        // Medium and Hard both unlock on Easy alone; Hard does not require Medium to be beaten
        // first.
        if (!easyComplete)
            LockButton(MediumButton);
        HardButton.GetComponent<ButtonWithImage>().SetImage(hardComplete ? HardComplete : Play);
        if (!easyComplete)
            LockButton(HardButton);

        // Listeners are added, not replaced, so each extra SetupColumn call on the same column
        // adds another handler to each button.
        EasyButton.onClick.AddListener(() => OnClick(i, challenge.Id, Difficulty.Easy));
        MediumButton.onClick.AddListener(() => OnClick(i, challenge.Id, Difficulty.Medium));
        HardButton.onClick.AddListener(() => OnClick(i, challenge.Id, Difficulty.Hard));
    }

    /// <summary>
    /// Swaps the icon to Locked and the background Image to UnclickableButton, shrinks the button
    /// to 0.75 scale, and disables the SenSenseButton component.
    /// </summary>
    private void LockButton(SenSenseButton button)
    {
        button.GetComponent<ButtonWithImage>().SetImage(Locked);
        button.transform.localScale = Vector3.one * UnclickableScale;
        button.enabled = false;
        button.GetComponent<Image>().sprite = UnclickableButton;
    }

    public event Action OnTriedToAccessUnpaidForLevel;

    private void OnClick(int i, string challengeId, Difficulty difficulty)
    {
        // The free check uses the zero-based index: with NumberOfFreeLevels 3, columns 0 to 2 are
        // free and column 3, shown as #4, needs the full game.
        if (!UserDataController.Instance.UserData.FullGamePurchased &&
            i >= GlobalSettings.NumberOfFreeLevels)
        {
            OnTriedToAccessUnpaidForLevel?.Invoke();
        }
        else
        {
            GlobalSettings.NetworkedMonkey.RequestChallenge(challengeId, difficulty);
        }
    }

    /// <summary>
    /// Each listed difficulty is first reset to the Play sprite and then animated to its completed
    /// sprite, with delays chosen so that the changes appear in the order Easy, Medium, Hard.
    /// </summary>
    public void AnimateAfterComplete(IList<Difficulty> difficultiesCompleted)
    {
        if (difficultiesCompleted.Count == 0)
            return;

        if (difficultiesCompleted.Contains(Difficulty.Hard))
        {
            HardButton.GetComponent<ButtonWithImage>().SetImage(Play);
            // Hard waits 0.25 s for each other completed difficulty. With all three completed,
            // Easy changes at once, Medium at 0.25 s and Hard at 0.5 s; with Medium and Hard only,
            // Medium changes at 0 and Hard at 0.25 s.
            StartCoroutine(TriggerDelayedButtonImageChange(HardButton, HardComplete,
                0.25f * (difficultiesCompleted.Count - 1)));
        }

        if (difficultiesCompleted.Contains(Difficulty.Medium))
        {
            MediumButton.GetComponent<ButtonWithImage>().SetImage(Play);
            StartCoroutine(TriggerDelayedButtonImageChange(MediumButton, MediumComplete,
                difficultiesCompleted.Contains(Difficulty.Easy) ? 0.25f : 0));
        }

        if (difficultiesCompleted.Contains(Difficulty.Easy))
        {
            EasyButton.GetComponent<ButtonWithImage>().SetImage(Play);
            EasyButton.ChangeImageAnimation(EasyComplete);

            // A fresh Easy completion unlocks the other buttons, so each one not also just
            // completed is shown locked and small, then animates to Play after 1 s.
            if (!difficultiesCompleted.Contains(Difficulty.Medium))
            {
                MediumButton.GetComponent<ButtonWithImage>().SetImage(Locked);
                MediumButton.transform.localScale = Vector3.one * UnclickableScale;
                StartCoroutine(TriggerDelayedButtonImageChange(MediumButton, Play, 1));
            }

            if (!difficultiesCompleted.Contains(Difficulty.Hard))
            {
                HardButton.GetComponent<ButtonWithImage>().SetImage(Locked);
                HardButton.transform.localScale = Vector3.one * UnclickableScale;
                StartCoroutine(TriggerDelayedButtonImageChange(HardButton, Play, 1));
            }
        }
    }

    private IEnumerator TriggerDelayedButtonImageChange(SenSenseButton button, Sprite image, float delay)
    {
        yield return new WaitForSeconds(delay);
        button.ChangeImageAnimation(image);
    }
}
