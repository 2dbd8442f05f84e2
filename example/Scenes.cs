/*
 * Builds each scene's objects in code when the scene manager reports a load, in place of scene
 * files. Install registers a shared Line prefab and subscribes to sceneLoaded; each load then runs
 * Build, which makes an inactive Canvas, adds that scene's controller, fills its fields with newly
 * made children, and finally activates the roots. Because the roots stay inactive while they are
 * wired, a controller's Awake and Start find every field already set. The Add helpers name each
 * object after the field it fills, and Host.Find and Host.Click look objects up by those names.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes' contents, built when a scene loads, as the engine would load them from the scene
/// files: each root is built inactive, wired, then activated. Objects are named after the fields
/// that hold them; panels that a script opens start hidden.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Host.Start loads this scene first, and Build also uses the value as a case label, so it has
    /// to stay a constant.
    /// </summary>
    public const string First = "Intro_0_TeamMember";

    public static void Install()
    {
        // Line prefab: a 100 by 4 image with Start and End image children, registered with
        // Resources under the name Line.
        var line = new GameObject("Line");
        Resources.Register("Line", line);
        line.AddComponent<Image>();
        line.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 4f);
        AddChild(line.transform, "Start").AddComponent<Image>();
        AddChild(line.transform, "End").AddComponent<Image>();

        // Host.Start calls Install before its first LoadScene, so the first scene is built by this
        // handler as well.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Build(scene.name);
            // As the editor does when no network game runs; a networked player replaces it.
            if (GlobalSettings.NetworkedMonkey == null)
            {
                GlobalSettings.NetworkedMonkey = NetworkedMonkeyEmulatorForEditor.Instance;
            }
        };
    }

    /// <summary>
    /// A scene name with no case gets only an empty Canvas. The roots array lists what to activate.
    /// By default it holds just the canvas; cases that make extra root objects put them ahead of
    /// the canvas, so their components are awake before the canvas's controllers wake.
    /// </summary>
    private static void Build(string sceneName)
    {
        var canvas = new GameObject("Canvas");
        // Stays inactive so that no controller's Awake runs before its fields are assigned.
        canvas.SetActive(false);
        var roots = new[] { canvas };
        switch (sceneName)
        {
            case First:
                // BuildFirst returns its audio object, which is a separate root and needs its own
                // activation.
                roots = new[] { BuildFirst(canvas), canvas };
                break;
            case "Intro_1_Lobby":
                roots = new[] { BuildLobbyManager(), BuildLobby(canvas), canvas };
                break;
            case "Intro_3_SenseSelect":
                // This case and the ones after it place everything under the canvas, so roots
                // keeps its default.
                var senseSelection = canvas.AddComponent<SenseSelectionController>();
                senseSelection.ChooseDeaf = AddButton(canvas, "ChooseDeaf");
                senseSelection.ChooseBlind = AddButton(canvas, "ChooseBlind");
                senseSelection.ChooseMute = AddButton(canvas, "ChooseMute");
                break;
            // Uses the constant from Scene, so this case follows any change to that name.
            case Scene.PassedSenseSelect:
                var instructions = canvas.AddComponent<InstructionScreen>();
                instructions.Title = AddText(canvas, "Title");
                instructions.Instructions = AddText(canvas, "Instructions");
                instructions.Ready = AddButton(canvas, "Ready");
                break;
            case "Intro_4_Simplified_Menu":
                BuildMenu(canvas);
                break;
            case "PuzzleSolved":
                var solved = canvas.AddComponent<PuzzleSolvedController>();
                solved.TimeTaken = AddText(canvas, "TimeTaken");
                solved.Tip = AddText(canvas, "Tip");
                solved.MenuButton = AddButton(canvas, "MenuButton");
                solved.ReplayPuzzleButton = AddButton(canvas, "ReplayPuzzleButton");
                solved.TipsButton = AddButton(canvas, "TipsButton");
                solved.TextWriterPanel = AddTextWriterPanel(canvas);
                solved.TestSuccess = Resources.Load<AudioClip>("Audio/SFX/TestSuccess");
                // Protection is a hidden panel whose image sprite is named Protection.
                solved.Protection = AddProtection(canvas);
                break;
            case "PuzzleFailed":
                var failed = canvas.AddComponent<PuzzleFailedController>();
                failed.TimeLimit = AddText(canvas, "TimeLimit");
                failed.Tip = AddText(canvas, "Tip");
                failed.MenuButton = AddButton(canvas, "MenuButton");
                failed.ReplayPuzzleButton = AddButton(canvas, "ReplayPuzzleButton");
                failed.TipsButton = AddButton(canvas, "TipsButton");
                failed.TextWriterPanel = AddTextWriterPanel(canvas);
                failed.TestFail = Resources.Load<AudioClip>("Audio/SFX/TestFail");
                failed.Protection = AddProtection(canvas);
                break;
        }
        foreach (var root in roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>
    /// Wires the opening scene's TeamMemberController to an inactive root AudioSource object tagged
    /// AudioSource, with the DeafMusic clip, and to four visible buttons.
    /// </summary>
    private static GameObject BuildFirst(GameObject canvas)
    {
        var audio = new GameObject("AudioSource") { tag = "AudioSource" };
        audio.SetActive(false);
        var controller = canvas.AddComponent<TeamMemberController>();
        controller.AudioSource = audio.AddComponent<AudioSource>();
        controller.AudioSource.clip = Resources.Load<AudioClip>("Audio/Music/DeafMusic");
        controller.Intro = AddButton(canvas, "Intro");
        controller.ChooseTeamLead = AddButton(canvas, "ChooseTeamLead");
        controller.ChooseTeamMember = AddButton(canvas, "ChooseTeamMember");
        controller.StatsButton = AddButton(canvas, "StatsButton");
        foreach (var button in new[] { controller.Intro, controller.ChooseTeamLead, controller.ChooseTeamMember, controller.StatsButton })
        {
            // Each of the four buttons also gets a HapticClick component.
            button.gameObject.AddComponent<HapticClick>();
        }
        return audio;
    }

    /// <summary>
    /// Creates the lobby manager as its own inactive root. Both its lobby scene and its offline
    /// scene are the lobby, its play scene is the simplified menu, and its two player prefabs are
    /// registered with Resources under their object names.
    /// </summary>
    private static GameObject BuildLobbyManager()
    {
        var manager = new GameObject("LobbyManager");
        manager.SetActive(false);
        var lobbyManager = manager.AddComponent<LobbyManager>();
        lobbyManager.lobbyScene = "Intro_1_Lobby";
        lobbyManager.playScene = "Intro_4_Simplified_Menu";
        lobbyManager.offlineScene = "Intro_1_Lobby";
        // Three players, one for each of the three sense buttons in sense selection.
        lobbyManager.minPlayers = 3;
        var lobbyPlayer = new GameObject("LobbyPlayer");
        Resources.Register("LobbyPlayer", lobbyPlayer);
        lobbyManager.lobbyPlayerPrefab = lobbyPlayer.AddComponent<NetworkLobbyPlayer>();
        lobbyPlayer.AddComponent<NetworkedLobbyMonkey>();
        lobbyManager.gamePlayerPrefab = new GameObject("GamePlayer");
        Resources.Register("GamePlayer", lobbyManager.gamePlayerPrefab);
        lobbyManager.gamePlayerPrefab.AddComponent<NetworkedMonkey>();
        return manager;
    }

    /// <summary>
    /// Lobby layout: BuildNumber and PlayButton show at once; the code-entry view, the team code
    /// view, the message panel and the text writer panel start hidden. The network discovery
    /// component sits on its own inactive root, which is returned so that Build activates it.
    /// </summary>
    private static GameObject BuildLobby(GameObject canvas)
    {
        var discovery = new GameObject("NetworkDiscoveryObject");
        discovery.SetActive(false);
        var lobby = canvas.AddComponent<LobbySceneController>();
        lobby.NetworkDiscoveryObject = discovery.AddComponent<OverriddenNetworkDiscovery>();
        lobby.BuildNumber = AddText(canvas, "BuildNumber");
        lobby.PlayButton = AddButton(canvas, "PlayButton");
        lobby.CreateOrEnterCodeView = AddPanel(canvas, "CreateOrEnterCodeView");
        lobby.CreateOrEnterCodeBackButton = AddButton(lobby.CreateOrEnterCodeView, "CreateOrEnterCodeBackButton");
        lobby.CreateWifiGameButton = AddButton(lobby.CreateOrEnterCodeView, "CreateWifiGameButton");
        lobby.CreateInternetGameButton = AddButton(lobby.CreateOrEnterCodeView, "CreateInternetGameButton");
        lobby.PinCode = AddPinCode(lobby.CreateOrEnterCodeView);

        var teamCodeView = AddPanel(canvas, "TeamCodeViewController");
        lobby.TeamCodeViewController = teamCodeView.AddComponent<TeamCodeViewController>();
        lobby.TeamCodeViewController.TeamCodingHeadingText = AddText(teamCodeView, "TeamCodingHeadingText");
        lobby.TeamCodeViewController.TeamCodingSubHeadingText = AddText(teamCodeView, "TeamCodingSubHeadingText");
        lobby.TeamCodeViewController.TeamCodeText = AddText(teamCodeView, "TeamCodeText");
        lobby.TeamCodeViewController.TeamCodeWaitingText = AddText(teamCodeView, "TeamCodeWaitingText");
        lobby.TeamCodeViewController.TeamCodeBackButton = AddButton(teamCodeView, "TeamCodeBackButton");
        // CountdownTimer is a plain child rather than a panel, so it shows whenever its team code
        // view is shown.
        var countdown = AddChild(teamCodeView.transform, "CountdownTimer");
        lobby.TeamCodeViewController.CountdownTimer = countdown.AddComponent<CountdownTimer>();
        lobby.TeamCodeViewController.CountdownTimer.TimeText = AddText(countdown, "TimeText");

        lobby.MessagePanel = AddPanel(canvas, "MessagePanel");
        lobby.MessagePanelText = AddText(lobby.MessagePanel, "MessagePanelText");
        lobby.TextWriterPanel = AddTextWriterPanel(canvas);
        return discovery;
    }

    /// <summary>
    /// Menu layout: a 1080 by 1500 scroll view with an empty ButtonContainer, plus a hidden Column
    /// panel. Column holds a MenuChallengeColumn with two texts, three difficulty buttons and six
    /// sprites that carry only a name. The quit, congratulations, buy, headphones and text writer
    /// panels all start hidden.
    /// </summary>
    private static void BuildMenu(GameObject canvas)
    {
        var menu = canvas.AddComponent<SimplifiedMenuController>();
        var scrollView = AddChild(canvas.transform, "MenuScrollRect");
        scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(1080f, 1500f);
        menu.MenuScrollRect = scrollView.AddComponent<ScrollRect>();
        menu.ButtonContainer = AddChild(scrollView.transform, "ButtonContainer").transform;

        var column = AddPanel(canvas, "Column");
        menu.Column = column.AddComponent<MenuChallengeColumn>();
        menu.Column.ChallengeNumber = AddText(column, "ChallengeNumber");
        menu.Column.ChallengeTitle = AddText(column, "ChallengeTitle");
        menu.Column.Locked = MakeSprite("Locked");
        menu.Column.Play = MakeSprite("Play");
        menu.Column.EasyComplete = MakeSprite("EasyComplete");
        menu.Column.MediumComplete = MakeSprite("MediumComplete");
        menu.Column.HardComplete = MakeSprite("HardComplete");
        menu.Column.UnclickableButton = MakeSprite("UnclickableButton");
        menu.Column.EasyButton = AddColumnButton(column, "EasyButton");
        menu.Column.MediumButton = AddColumnButton(column, "MediumButton");
        menu.Column.HardButton = AddColumnButton(column, "HardButton");

        menu.TipsButton = AddButton(canvas, "TipsButton");
        menu.QuitButton = AddButton(canvas, "QuitButton");
        var quitPanel = AddPanel(canvas, "QuitPanel");
        menu.QuitPanel = quitPanel.AddComponent<QuitPanel>();
        menu.QuitPanel.ConfirmButton = AddButton(quitPanel, "ConfirmButton");
        menu.QuitPanel.CancelButton = AddButton(quitPanel, "CancelButton");
        var congratulations = AddPanel(canvas, "CongratulationsPanelView");
        menu.CongratulationsPanelView = congratulations.AddComponent<CongatulationsPanelView>();
        menu.CongratulationsPanelView.CongratulationsText = AddText(congratulations, "CongratulationsText");
        menu.CongratulationsPanelView.CloseButton = AddButton(congratulations, "CloseButton");
        menu.BuyPanel = AddPanel(canvas, "BuyPanel");
        // The buy text and the headphone texts are fixed here, in the way a scene file would fix
        // them.
        AddText(menu.BuyPanel, "BuyPanelText").text = "This level is part of the full game.";

        menu.HeadPhonesRequiredView = AddPanel(canvas, "HeadPhonesRequiredView");
        var headphones = menu.HeadPhonesRequiredView.AddComponent<AttachHeadphonesSceneController>();
        headphones.Text = AddText(menu.HeadPhonesRequiredView, "Text");
        headphones.Text.text = "Put on your headphones, press play and type the code that you hear.";
        // PreTestView is a plain child, so it shows with the headphones view; PostTestView is a
        // panel and stays hidden until something activates it.
        headphones.PreTestView = AddChild(menu.HeadPhonesRequiredView.transform, "PreTestView");
        headphones.PlayCodeButton = AddButton(headphones.PreTestView, "PlayCodeButton");
        headphones.PinCode = AddPinCode(headphones.PreTestView);
        // AlphaNumericReader requires an AudioSource, so AddComponent also adds one to this
        // object.
        headphones.AlphaNumericReader = AddChild(headphones.PreTestView.transform, "AlphaNumericReader").AddComponent<AlphaNumericReader>();
        headphones.PostTestView = AddPanel(menu.HeadPhonesRequiredView, "PostTestView");
        AddText(headphones.PostTestView, "PostTestText").text = "Headphones work. Waiting for your collaborators...";
        menu.TextWriterPanel = AddTextWriterPanel(canvas);
    }

    /// <summary>
    /// Difficulty button: an image root carrying a SenSenseButton. Its Icon is set through the
    /// object's ButtonWithImage component, and its ClickFlash is an image on a hidden child panel.
    /// </summary>
    private static SenSenseButton AddColumnButton(GameObject column, string name)
    {
        var buttonObject = AddChild(column.transform, name);
        buttonObject.AddComponent<Image>();
        var button = buttonObject.AddComponent<SenSenseButton>();
        button.GetComponent<ButtonWithImage>().Icon = AddChild(buttonObject.transform, "Icon").AddComponent<Image>();
        button.ClickFlash = AddPanel(buttonObject, "ClickFlash").AddComponent<Image>();
        return button;
    }

    /// <summary>
    /// PinCode.Start turns every Button under the keypad into a digit key that uses the button's
    /// name. That is why the ten buttons are named "0" to "9" and why the keypad holds no other
    /// buttons.
    /// </summary>
    private static PinCode AddPinCode(GameObject parent)
    {
        var pinCode = AddChild(parent.transform, "PinCode").AddComponent<PinCode>();
        pinCode.CodeText = AddText(pinCode.gameObject, "CodeText");
        foreach (var digit in Enumerable.Range(0, 10))
        {
            AddButton(pinCode.gameObject, digit.ToString());
        }
        return pinCode;
    }

    /// <summary>
    /// Hidden panel holding a TextWriter with its text and four buttons. The TextWriterPanel added
    /// after it is pointed at that writer.
    /// </summary>
    private static TextWriterPanel AddTextWriterPanel(GameObject canvas)
    {
        var panel = AddPanel(canvas, "TextWriterPanel");
        var writer = panel.AddComponent<TextWriter>();
        writer.Text = AddText(panel, "Text");
        writer.PreviousMessageButton = AddButton(panel, "PreviousMessageButton");
        writer.QuitButton = AddButton(panel, "QuitButton");
        writer.FastForwardMessageButton = AddButton(panel, "FastForwardMessageButton");
        writer.NextMessageButton = AddButton(panel, "NextMessageButton");
        var textWriterPanel = panel.AddComponent<TextWriterPanel>();
        textWriterPanel.TextWriter = writer;
        return textWriterPanel;
    }

    private static GameObject AddProtection(GameObject canvas)
    {
        var protection = AddPanel(canvas, "Protection");
        protection.AddComponent<Image>().sprite = MakeSprite("Protection");
        return protection;
    }

    /// <summary>
    /// Passing false to SetParent keeps the child's local position, rotation and scale as they are,
    /// instead of changing them to hold its world position.
    /// </summary>
    private static GameObject AddChild(Transform parent, string name)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent, false);
        return gameObject;
    }

    /// <summary>
    /// A panel is an inactive child; it appears only when a script activates it.
    /// </summary>
    private static GameObject AddPanel(GameObject parent, string name)
    {
        var panel = AddChild(parent.transform, name);
        panel.SetActive(false);
        return panel;
    }

    private static Text AddText(GameObject parent, string name)
    {
        return AddChild(parent.transform, name).AddComponent<Text>();
    }

    /// <summary>
    /// The Image is added before the Button, as on buttons made in the editor; Host.Screen lists
    /// every object that has a Button.
    /// </summary>
    private static Button AddButton(GameObject parent, string name)
    {
        var button = AddChild(parent.transform, name);
        button.AddComponent<Image>();
        return button.AddComponent<Button>();
    }

    /// <summary>
    /// A sprite that carries only a name, which is what Host.Screen prints for an image.
    /// </summary>
    private static Sprite MakeSprite(string name)
    {
        return new Sprite { name = name };
    }
}
