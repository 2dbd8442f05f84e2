/*
 * Exercises the game's components against the stub engine, building some by hand with Make and
 * Hidden and driving others in the loaded scenes through Run, Host.Click and Find, then checking
 * object state, raised events and the sound and haptic lines that Printed returns. Frames advance
 * through FrameDriver.Step or Run's "wait" steps, so each Touch call is one frame of input and
 * each wait decides how far a timed effect has got. Shared settings such as
 * GlobalSettings.MonkeyType are assigned directly before the activation or click whose outcome
 * depends on them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Components that no scene of this code holds, built as a scene would hold them, and those that
/// the scenes hold, driven directly.
/// </summary>
public class ComponentTests : GameTest
{
    /// <summary>
    /// The object is named after the component type, so a Button made here sits on a GameObject
    /// called "Button" that a scripted "click Button" step can reach.
    /// </summary>
    private static T Make<T>(GameObject parent = null) where T : Component
    {
        var gameObject = new GameObject(typeof(T).Name);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform);
        }
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Returns an inactive object, so a component added to it can have its fields filled in before
    /// the object is activated.
    /// </summary>
    private static GameObject Hidden(string name)
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    /// <summary>
    /// Replaces the current touches with this single one and runs one frame.
    /// </summary>
    private static void Touch(float x, float y, TouchPhase phase)
    {
        FrameDriver.SetTouches(new Touch(x, y, phase));
        FrameDriver.Step();
    }

    [Fact]
    public void TextWriterRevealsLettersWithTagsKeptWhole()
    {
        Run("click StatsButton");
        var panel = Find<SimplifiedMenuController>("Canvas").TextWriterPanel;
        // The font size and line spacing passed here go straight onto the writer's Text, as the
        // next two checks show.
        panel.SetupText(new List<string> { "a<b>cd</b>e", "<size=40>f</size>" }, 50, 0.5f);
        Assert.Equal(50, panel.TextWriter.Text.fontSize);
        Assert.Equal(0.5f, panel.TextWriter.Text.lineSpacing);
        Host.Click("TipsButton");
        var seen = new List<string> { TextOf("Text") };
        for (var i = 0; i < 5; i++)
        {
            FrameDriver.Step();
            seen.Add(TextOf("Text"));
        }
        // Each frame moves the reveal past one letter or one whole tag: after a, after <b>, after
        // c, after d, after </b>, then the full text once e is shown; the hidden rest sits in
        // zero-alpha white colour tags, closed and reopened around <b> and </b> so that every tag
        // stays paired.
        Assert.Equal(new[]
        {
            "a<color=#ffffff00><b>cd</b>e</color>",
            "a<b><color=#ffffff00>cd</color></b><color=#ffffff00>e</color>",
            "a<b>c<color=#ffffff00>d</color></b><color=#ffffff00>e</color>",
            "a<b>cd<color=#ffffff00></color></b><color=#ffffff00>e</color>",
            "a<b>cd</b>e<color=#ffffff00></color>",
            "a<b>cd</b>e"
        }, seen);
        // The second message is only f inside a size tag, and one second later it shows whole with
        // its tags unchanged.
        Run("click NextMessageButton", "wait 1");
        Assert.Equal("<size=40>f</size>", TextOf("Text"));
    }

    [Fact]
    public void TextWriterNavigatesAndClosesItsPanel()
    {
        Run("click StatsButton");
        Find<SimplifiedMenuController>("Canvas").TextWriterPanel.SetupText(new List<string> { "first", "second" });
        // A Next click while a message is still being written completes it instead of moving on.
        Run("click TipsButton", "click NextMessageButton");
        Assert.Equal("first", TextOf("Text"));
        Assert.True(Find<Image>("NextMessageButton").enabled);
        Run("click NextMessageButton");
        // From a finished message, Next moves to the second one, which starts partly hidden, and
        // FastForward then shows it whole.
        Assert.NotEqual("second", TextOf("Text"));
        Run("click FastForwardMessageButton");
        Assert.Equal("second", TextOf("Text"));
        Run("click PreviousMessageButton", "wait 1");
        Assert.Equal("first", TextOf("Text"));
        // The third Next goes past the last message; the panel is still shown straight after and
        // gone within 0.2 seconds.
        Run("click NextMessageButton", "click NextMessageButton", "click NextMessageButton");
        Assert.True(Shown("TextWriterPanel"));
        Run("wait 0.2");
        Assert.False(Shown("TextWriterPanel"));

        Run("click TipsButton");
        // Quit closes it on the same delay: still shown after 0.1 seconds, hidden after 0.2.
        Host.Click("QuitButton");
        Run("wait 0.1");
        Assert.True(Shown("TextWriterPanel"));
        Run("wait 0.1");
        Assert.False(Shown("TextWriterPanel"));

        // A writer built by hand with no FastForwardMessageButton assigned must still activate,
        // and invoking Quit's onClick raises OnSkipButton within 0.2 seconds.
        var root = Hidden("WriterWithoutFastForward");
        var writer = root.AddComponent<TextWriter>();
        writer.Text = Make<Text>(root);
        writer.NextMessageButton = Make<Button>(root);
        writer.PreviousMessageButton = Make<Button>(root);
        writer.QuitButton = Make<Button>(root);
        var skipped = false;
        writer.OnSkipButton += () => skipped = true;
        root.SetActive(true);
        writer.QuitButton.onClick.Invoke();
        Run("wait 0.2");
        Assert.True(skipped);
    }

    [Fact]
    public void ShapeDetectorCodesStrokesInNumpadDirections()
    {
        var detector = Make<ShapeDetector>();
        detector.PencilMarks = new[] { new AudioClip { name = "Pencil" } };
        var codes = new List<string>();
        detector.OnFigureFinished += codes.Add;

        // Y grows upward: the stroke goes up 600 in two moves, then right 400, giving one 8 for
        // both upward moves and then a 6, directions numbered as on a numeric keypad.
        Touch(100, 100, TouchPhase.Began);
        Touch(100, 500, TouchPhase.Moved);
        Touch(100, 700, TouchPhase.Moved);
        Touch(500, 700, TouchPhase.Moved);
        Touch(500, 700, TouchPhase.Ended);
        Assert.Equal(new[] { "86" }, codes);
        Assert.Equal(2, Printed().Split("Sound: Pencil").Length - 1);

        // Up-right at 45 degrees gives 9; the short down-right move of (50, -50) and the long one
        // of (300, -300) together yield a single 3.
        Touch(0, 0, TouchPhase.Began);
        Touch(300, 300, TouchPhase.Moved);
        Touch(350, 250, TouchPhase.Moved);
        Touch(650, -50, TouchPhase.Moved);
        Touch(650, -50, TouchPhase.Ended);
        Assert.Equal("93", codes.Last());

        // The second move is 400 right and 230 up, about 29.9 degrees, and comes out as 9 rather
        // than 6.
        Touch(0, 0, TouchPhase.Began);
        Touch(0, 400, TouchPhase.Moved);
        Touch(400, 630, TouchPhase.Moved);
        Touch(400, 630, TouchPhase.Ended);
        Assert.Equal("89", codes.Last());
    }

    [Fact]
    public void TouchCountRaisesAnEventAtEachChange()
    {
        var counts = new List<int>();
        Make<TouchCountController>().OnTouchCountChange += counts.Add;
        // Counts 1, 1, 2, 0 over four frames raise only 1, 2 and 0: the change from no fingers
        // raises the first, and the repeated 1 raises nothing.
        foreach (var fingers in new[] { 1, 1, 2, 0 })
        {
            FrameDriver.SetTouches(Enumerable.Repeat(new Touch(1, 1, TouchPhase.Stationary), fingers).ToArray());
            FrameDriver.Step();
        }
        Assert.Equal(new[] { 1, 2, 0 }, counts);
    }

    [Fact]
    public void TapToBuildShowsStepsOnTouchesThenThePuzzleAndReminder()
    {
        var root = Hidden("TapToBuild");
        var tapToBuild = root.AddComponent<TapToBuild>();
        tapToBuild.Sequence = new[] { new GameObject("Step1"), new GameObject("Step2") };
        tapToBuild.PuzzleElements = new[] { new GameObject("Puzzle") };
        tapToBuild.Disclaimer = Make<Text>();
        // Set before activation, the monkey type decides the reminder text checked below.
        GlobalSettings.MonkeyType = MonkeyType.Blind;
        root.SetActive(true);
        // The first new touch shows both steps but not the puzzle, a stationary touch next frame
        // changes nothing, and the next Began touch shows the puzzle, writes the blind reminder
        // and deactivates the TapToBuild object itself.
        Touch(1, 1, TouchPhase.Began);
        Assert.Equal(new[] { true, true, false }, new[] { tapToBuild.Sequence[0], tapToBuild.Sequence[1], tapToBuild.PuzzleElements[0] }.Select(o => o.activeSelf));
        Touch(1, 1, TouchPhase.Stationary);
        Assert.False(tapToBuild.PuzzleElements[0].activeSelf);
        Touch(1, 1, TouchPhase.Began);
        Assert.True(tapToBuild.PuzzleElements[0].activeSelf);
        Assert.StartsWith("Reminder: YOU ARE BLIND", tapToBuild.Disclaimer.text);
        Assert.False(root.activeSelf);
    }

    [Fact]
    public void TapToContinueShowsOneStepAtATimeOnOk()
    {
        var root = Hidden("TapToContinue");
        var tapToContinue = root.AddComponent<TapToContinue>();
        tapToContinue.OkButton = Make<Button>(root);
        tapToContinue.Sequence = new[] { new GameObject("Step1"), new GameObject("Step2") };
        tapToContinue.Other = new[] { new GameObject("Puzzle") };
        root.SetActive(true);
        // The wait lets a frame pass after activation before the OK button, the object Make named
        // "Button", is clicked.
        Run("wait 0", "click Button");
        // One click hides the first step and shows the second; the next shows the Other objects
        // and deactivates this object.
        Assert.Equal(new[] { false, true, false }, new[] { tapToContinue.Sequence[0], tapToContinue.Sequence[1], tapToContinue.Other[0] }.Select(o => o.activeSelf));
        Run("click Button");
        Assert.True(tapToContinue.Other[0].activeSelf);
        Assert.False(root.activeSelf);
    }

    [Fact]
    public void ColorLooperGivesSixtyColoursInTurn()
    {
        // Sixty-one calls wrap round: call 60 repeats call 0 and GetColor(65) equals call 5, so
        // the colours repeat every 60 indices; index 9 has green at 0.9 and index 20 is pure
        // green.
        var colors = Enumerable.Range(0, 61).Select(i => ColorLooper.GetNextColor()).ToList();
        Assert.Equal(new Color(1, 0, 0), colors[0]);
        Assert.Equal(new Color(1, 0.9f, 0), colors[9]);
        Assert.Equal(new Color(0.1f, 0.9f, 0), colors[19]);
        Assert.Equal(new Color(0, 1, 0), colors[20]);
        Assert.Equal(colors[0], colors[60]);
        Assert.Equal(colors[5], ColorLooper.GetColor(65));
    }

    [Fact]
    public void LineJoinsTwoPointsAndIsDeletedAfterItsDelay()
    {
        var canvas = new GameObject("Canvas").transform;
        // From (10, 20) to (40, 60) the offset is (30, 40), giving length 50 and angle atan2(40,
        // 30) = 53.13 degrees; the start becomes the anchored position, and thickness 3 becomes
        // the line's y scale and the x scale of its child 1.
        var line = new Line(canvas, new Vector2(10, 20), new Vector2(40, 60), new Color(1, 0, 0), 3);
        var rect = (RectTransform)canvas.GetChild(0);
        Assert.Equal(50f, rect.sizeDelta.x, 3);
        Assert.Equal(53.13f, rect.localRotation.eulerAngles.z, 2);
        Assert.Equal(10f, rect.anchoredPosition.x);
        Assert.Equal(3f, rect.localScale.y);
        Assert.Equal(3f, rect.GetChild(1).localScale.x);
        Assert.All(rect.GetComponentsInChildren<Image>(), image => Assert.Equal(new Color(1, 0, 0), image.color));
        Assert.Equal(3, rect.GetComponentsInChildren<Image>().Length);

        // Moving the end to (10, 120) makes the offset (0, 100): length 100 at 90 degrees.
        line.MoveEndTo(new Vector2(10, 120));
        Assert.Equal(100f, rect.sizeDelta.x, 3);
        Assert.Equal(90f, rect.localRotation.eulerAngles.z, 2);
        // A second line sent to the back becomes child 0, pushing the first to index 1.
        new Line(canvas, Vector2.right, Vector2.right * 2, Color.white).MoveToBack();
        Assert.Same(rect, canvas.GetChild(1));
        line.SetInvisibility(true);
        Assert.False(rect.gameObject.activeSelf);
        // Delete(1) removes the line after its one-second delay: still there after 0.9 seconds,
        // gone after 1.1.
        line.Delete(1);
        Run("wait 0.9");
        Assert.Equal(2, canvas.childCount);
        Run("wait 0.2");
        Assert.Equal(1, canvas.childCount);
    }

    [Fact]
    public void PointerEventsAreRaisedAgainWithTheirObject()
    {
        var element = Make<BasicInteractiveElementScript>();
        var raised = new List<GameObject>();
        BasicInteractiveElementScript.PointerEventHandler handler = (o, e) => raised.Add(o);
        element.PointerDown += handler;
        element.PointerUp += handler;
        element.PointerEnter += handler;
        element.PointerExit += handler;
        element.BeginDrag += handler;
        element.Drag += handler;
        element.EndDrag += handler;
        element.Drop += handler;
        var data = new PointerEventData();
        element.OnPointerDown(data);
        element.OnPointerUp(data);
        element.OnPointerEnter(data);
        element.OnPointerExit(data);
        element.OnBeginDrag(data);
        element.OnDrag(data);
        element.OnEndDrag(data);
        element.OnDrop(data);
        // Each of the eight handlers raises its matching event with the element's own GameObject.
        Assert.Equal(Enumerable.Repeat(element.gameObject, 8), raised);
    }

    [Fact]
    public void ChallengeGroupShowsItsNameAndARowPerChallenge()
    {
        var root = Hidden("ChallengeGroupController");
        var controller = root.AddComponent<ChallengeGroupController>();
        controller.ChallengeGroupName = Make<Text>(root);
        controller.ChallengeGroup = new GameObject("ChallengeGroup").transform;
        // ChallengeName is a template under ChallengeGroup; Setup hides it and adds one row per
        // challenge, so two challenges give three children.
        controller.ChallengeName = new GameObject("ChallengeName").transform;
        controller.ChallengeName.SetParent(controller.ChallengeGroup);
        Make<Text>(controller.ChallengeName.gameObject);
        root.SetActive(true);

        var challenge = ChallengeManager.Challenges["SimpleCodePuzzle"];
        controller.Setup(new ChallengeGroup { Name = "Codes", Challenges = new List<Challenge> { challenge, challenge } });
        Assert.Equal("Codes", controller.ChallengeGroupName.text);
        Assert.False(controller.ChallengeName.gameObject.activeSelf);
        Assert.Equal(3, controller.ChallengeGroup.childCount);
        // The row shows the challenge's name after three leading spaces.
        Assert.Equal("   Simple Code", controller.ChallengeGroup.GetChild(2).GetChild(0).GetComponent<Text>().text);
        Assert.True(controller.ChallengeGroup.GetChild(2).gameObject.activeInHierarchy);
    }

    [Fact]
    public void ButtonsFlashClickVibrateShrinkAndFlip()
    {
        Host.Click("ChooseTeamMember");
        Assert.Contains("Haptic: MediumImpact", Printed());
        Run("click StatsButton");
        var key = Object.Instantiate(Find<SenSenseButton>("EasyButton"));
        // Moved to the scene kept across loads, so the copy outlives the scene changes caused by
        // later steps.
        Object.DontDestroyOnLoad(key);
        Run("wait 0");
        // Pointer down shrinks the key to 0.95 scale, and pointer up restores 1.
        key.OnPointerDown(new PointerEventData());
        Assert.Equal(0.95f, key.transform.localScale.x);
        key.OnPointerUp(new PointerEventData());
        Assert.Equal(1f, key.transform.localScale.x);
        GlobalSettings.MonkeyType = MonkeyType.Deaf;
        // The output so far is read and discarded, so the next Printed call covers only this
        // click.
        Printed();
        key.OnPointerClick(new PointerEventData());
        Assert.True(key.ClickFlash.gameObject.activeSelf);
        // For a Deaf monkey the click shows the flash and prints the click sound ahead of the
        // haptic, and the flash is off again within 0.2 seconds.
        Assert.Contains("Sound: Audio/SFX/Click2\nHaptic: MediumImpact", Printed().Replace("\r", ""));
        Run("wait 0.2");
        Assert.False(key.ClickFlash.gameObject.activeSelf);

        Run("click EasyButton");
        Printed();
        key.OnPointerClick(new PointerEventData());
        // After EasyButton has been clicked, a click on the copy prints no sound while the type
        // stays Deaf, and prints it again once the type is Blind.
        Assert.DoesNotContain("Sound:", Printed());
        GlobalSettings.MonkeyType = MonkeyType.Blind;
        key.OnPointerClick(new PointerEventData());
        Assert.Contains("Sound: Audio/SFX/Click2", Printed());

        var flipped = new Sprite { name = "Flipped" };
        // The sprite swap takes effect between 0.4 and 1 second later, a click in the meantime
        // doesn't stop it, and the scale is back at 1 at the end.
        key.ChangeImageAnimation(flipped);
        Run("wait 0.4");
        key.OnPointerClick(new PointerEventData());
        Assert.NotSame(flipped, key.GetComponent<ButtonWithImage>().Icon.sprite);
        Run("wait 0.6");
        Assert.Same(flipped, key.GetComponent<ButtonWithImage>().Icon.sprite);
        Assert.Equal(1f, key.transform.localScale.x);
    }

    [Fact]
    public void CardSolvedNoticesReachTheirListeners()
    {
        var solver = 0;
        var solvedSomewhere = false;
        ServerEventManager.Instance.CardSolvedSomewhere += id => solver = id;
        ClientEventManager.CardSolvedSomewhere += () => solvedSomewhere = true;
        // The server notice carries the solving id, 2 here; the client notice carries nothing.
        ServerEventManager.Instance.CardSolved(2);
        ClientEventManager.CardSolved();
        Assert.Equal(2, solver);
        Assert.True(solvedSomewhere);
    }

    [Fact]
    public void HelpersChangeTheSceneLocallyKeepObjectsAndResetTheSession()
    {
        var kept = Make<KeepAlive>();
        // A frame passes before the scene change is asked for, and another lets the load take
        // effect.
        Run("wait 0");
        Make<SceneManagement>().ChangeScene("Intro_Text");
        Run("wait 0");
        Assert.Equal("Intro_Text", ActiveScene);
        Assert.True(kept.gameObject.activeInHierarchy);

        GlobalSettings.PassedTitleScreen = true;
        GlobalSettings.MonkeyType = MonkeyType.Mute;
        GlobalSettings.AssignedMonkeyTypes[MonkeyType.Mute] = true;
        // Reset clears the monkey type, the assigned types and the networked monkey, but keeps
        // PassedTitleScreen.
        GlobalSettings.Reset();
        Assert.Equal(MonkeyType.Unset, GlobalSettings.MonkeyType);
        Assert.False(GlobalSettings.AssignedMonkeyTypes[MonkeyType.Mute]);
        Assert.Null(GlobalSettings.NetworkedMonkey);
        Assert.True(GlobalSettings.PassedTitleScreen);
    }

    [Fact]
    public void CountdownRaisesItsEventOnceAndOnlyWhileActive()
    {
        var timer = Make<CountdownTimer>();
        timer.TimeText = Make<Text>(timer.gameObject);
        var reached = 0;
        timer.OnCountdownReached += () => reached++;
        // The text shows whole seconds left: 2 at once, 1 after a second, 0 after the rest, and
        // the event fires once however long the wait runs past zero.
        timer.SetTime(2);
        Assert.Equal("2", timer.TimeText.text);
        Run("wait 1");
        Assert.Equal("1", timer.TimeText.text);
        Run("wait 3");
        Assert.Equal("0", timer.TimeText.text);
        Assert.Equal(1, reached);

        timer.SetTime(1);
        // While inactive the countdown doesn't advance: 2 seconds pass with no event, and after
        // reactivation the 1 second set still takes up to 1.1 seconds to raise it.
        timer.gameObject.SetActive(false);
        Run("wait 2");
        Assert.Equal(1, reached);
        timer.gameObject.SetActive(true);
        Run("wait 1.1");
        Assert.Equal(2, reached);
    }
}
