/*
 * Builds the challenge menu. On Start it clones one MenuChallengeColumn for each entry in
 * ChallengeManager.ChallengeKeys, gives each its best time, and positions the container from the
 * current challenge's index. It then plays completion animations and at most one congratulations
 * panel from UserDataController data, and may show the RateBox prompt. Any column's unpaid-level
 * event opens BuyPanel. Update watches for the same six-tap corner gesture as the solved screen,
 * and when it completes, every column's number is replaced with that challenge's best time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PaperPlaneTools;
using UnityEngine;
using UnityEngine.UI;

public class SimplifiedMenuController : MonoBehaviour
{
    public Transform ButtonContainer;
    public MenuChallengeColumn Column;
    public ScrollRect MenuScrollRect;
    private float _snappingElasticity = 0.5f;
    private float _snapTo;
    private float _snappingVelocity;

    public Button TipsButton;
    public TextWriterPanel TextWriterPanel;

    public Button QuitButton;
    public QuitPanel QuitPanel;

    public GameObject HeadPhonesRequiredView;
    public CongatulationsPanelView CongratulationsPanelView;

    public GameObject BuyPanel;

    private readonly Dictionary<string, MenuChallengeColumn> _challengeColumns =
        new Dictionary<string, MenuChallengeColumn>();

    private void Start()
    {
        // Stops the screen from dimming while in the menu; Screen.sleepTimeout is a global setting
        // and stays in force after this scene.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        HeadPhonesRequiredView.SetActive(!GlobalSettings.PassedHeadphoneCheck);
        TextWriterPanel.SetupText(Dialogue.TipsForSuccess, 80, 0.64f);
        TipsButton.onClick.AddListener(() =>
        {
            TextWriterPanel.gameObject.SetActive(true);
        });
        
        QuitButton.onClick.AddListener(() =>
        {
            QuitPanel.gameObject.SetActive(true);
        });
        
        // The bound childCount - 1 leaves the last existing child untouched and hides every child
        // before it, before any columns are added.
        for (var i = 0; i < ButtonContainer.childCount - 1; i++)
            ButtonContainer.GetChild(i).gameObject.SetActive(false);

        var userData = UserDataController.Instance.UserData;
        for (var i = 0; i < ChallengeManager.ChallengeKeys.Count; i++)
        {
            // Columns are appended in ChallengeKeys order and stored by key in _challengeColumns;
            // a repeated key would make Dictionary.Add throw.
            var menuChallengeColumn = Instantiate(Column, ButtonContainer);
            menuChallengeColumn.gameObject.SetActive(true);
            var key = ChallengeManager.ChallengeKeys[i];
            var bestTime = userData.GetBestTime(key);
            menuChallengeColumn.SetupColumn(i, ChallengeManager.Challenges[key], bestTime);
            // Every column's unpaid-level event activates the one shared BuyPanel.
            menuChallengeColumn.OnTriedToAccessUnpaidForLevel += () => { BuyPanel.SetActive(true); };
            _challengeColumns.Add(key, menuChallengeColumn);
        }

        // If the current id is not in the list, IndexOf gives -1, the offset term below becomes 0,
        // and the clamp pulls the container to its rightmost allowed position.
        var currentChallengeIndex = ChallengeManager.ChallengeKeys.IndexOf(ChallengeManager.CurrentChallengeId);
        var challengeCount = ChallengeManager.ChallengeKeys.Count;
        // This works out to 300 * count + 380, for example 1880 for five challenges, and sets the
        // leftmost limit of the clamp below.
        var finalX = 230 + 150 * challengeCount + 150 * (challengeCount - 1) + 300;
        var scrollerWidth = ((RectTransform) MenuScrollRect.transform).rect.width;
        // Shifts the container left 300 per column up to and including the current one. For
        // example, a start x of 0, a viewport width of 1000 and index 2 give 0 - 190 + 500 - 900 =
        // -590.
        var buttonContainerX = ButtonContainer.localPosition.x - 190 + scrollerWidth / 2 - 300 * (currentChallengeIndex + 1);
        // Clamps x to between -finalX + width/2 and -width/2. With width 1000 and five challenges
        // the range is -1380 to -500, so index 0 (raw value 10) becomes -500 and index 2 stays at
        // -590.
        buttonContainerX = Mathf.Min(buttonContainerX, -scrollerWidth / 2);
        buttonContainerX = Mathf.Max(buttonContainerX, -finalX + scrollerWidth / 2);
        ButtonContainer.localPosition = new Vector3(buttonContainerX, 0);

        // Every key in this map needs a column, because _challengeColumns[challenge] throws
        // KeyNotFoundException otherwise; ToList copies each value into the list
        // AnimateAfterComplete takes.
        var justCompletedPerDifficulty = userData.GetAndWipeJustCompletedList();

        foreach (var challenge in justCompletedPerDifficulty.Keys)
        {
            _challengeColumns[challenge]
                .AnimateAfterComplete(justCompletedPerDifficulty[challenge].ToList());
        }

        var completedAll = userData.GetAndWipeJustCompletedAll();
        // Checked from Hard down, so only the highest difficulty flagged true gets a panel.
        if (completedAll[Difficulty.Hard])
        {
            CongratulationsPanelView.SetupCongratulations(Difficulty.Hard);
        }
        else if (completedAll[Difficulty.Medium])
        {
            CongratulationsPanelView.SetupCongratulations(Difficulty.Medium);
        }
        else if (completedAll[Difficulty.Easy])
        {
            CongratulationsPanelView.SetupCongratulations(Difficulty.Easy);
        }

        // The prompt appears only once CustomEventCount reaches MinCustomEventsCount; after
        // showing it, the count is set back to 0 and the threshold is set to 7.
        if (RateBox.Instance.Statistics.CustomEventCount < RateBox.Instance.Conditions.MinCustomEventsCount) return;
        
        RateBox.Instance.Show();
        RateBox.Instance.Statistics.CustomEventCount = 0;
        RateBox.Instance.Conditions.MinCustomEventsCount = 7;
    }

    private static Vector3 position;

    /// <summary>
    /// Counts the same alternating corner taps as the solved screen's gesture: an even count
    /// expects bottom-left, an odd count expects top-right.
    /// </summary>
    private int _showBestTimesHack;

    private void Update()
    {
        // Only the first touch's release frame is considered, so each tap registers once.
        if (Input.touchCount == 0 || Input.touches[0].phase != TouchPhase.Ended) return;

        if (_showBestTimesHack % 2 == 0 && Input.touches[0].position.x < Screen.width * 1f / 12f &&
            Input.touches[0].position.y < Screen.height * 1f / 7f)
        {
            // Haptic feedback begins with the third correct tap.
            if (_showBestTimesHack >= 2)
                MoreMountains.NiceVibrations.MMVibrationManager.Haptic(
                    MoreMountains.NiceVibrations.HapticTypes.MediumImpact);

            _showBestTimesHack++;
        }
        else if (_showBestTimesHack % 2 == 1 && Input.touches[0].position.x > Screen.width * 11f / 12f &&
                 Input.touches[0].position.y > Screen.height * 6f / 7f)
        {
            if (_showBestTimesHack >= 2)
                MoreMountains.NiceVibrations.MMVibrationManager.Haptic(
                    MoreMountains.NiceVibrations.HapticTypes.MediumImpact);

            _showBestTimesHack++;
        }
        else
        {
            // Any other tap restarts the count.
            _showBestTimesHack = 0;
        }

        if (_showBestTimesHack != 6) return;
        
        // After six correct taps, each column's number label is overwritten with that challenge's
        // best time as m:ss, so 75 seconds shows as 1:15.
        foreach (var challenge in ChallengeManager.ChallengeKeys)
        {
            _challengeColumns[challenge].ChallengeNumber.text = string.Format("<b>{0}</b>",
                System.TimeSpan.FromSeconds(UserDataController.Instance.UserData.GetBestTime(challenge))
                    .ToString(@"m\:ss"));
        }

        // Clearing the count means the labels are rewritten only after another full six-tap
        // sequence.
        _showBestTimesHack = 0;
        Handheld.Vibrate();
    }

    private IEnumerator MoveAfter(float time)
    {
        yield return new WaitForSeconds(time);
        while (Mathf.Abs(ButtonContainer.localPosition.x - _snapTo) > 1)
        {
            var xPosition = Mathf.SmoothDamp(ButtonContainer.localPosition.x, _snapTo, ref _snappingVelocity,
                _snappingElasticity, float.PositiveInfinity, Time.unscaledDeltaTime);
            ButtonContainer.localPosition = new Vector3(xPosition, 0);
            Debug.Log(xPosition);
            yield return new WaitForEndOfFrame();
        }
    }
}
