/*
 * Drives the title screen and team lobby through console host commands, then checks named UI
 * objects and the network statics. A player picks lead or member, creates a Wi-Fi or Internet team
 * with a six-digit code, or joins one by typing that code. Broadcast data and match names are the
 * code followed by the version "1.1", so a "broadcast" or "match" command stands for another
 * phone's team. Created Wi-Fi codes start with 1 to 4 and Internet codes with 5 to 8. Later cases
 * cover three phones reaching the menu, and phones leaving, dropping or quitting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using Xunit;

public class LobbyTests : GameTest
{
    /// <summary>
    /// Looked up again on every read, so after a scene change it returns whatever discovery
    /// component is current, or fails if none is found.
    /// </summary>
    private static OverriddenNetworkDiscovery Discovery => Find<OverriddenNetworkDiscovery>("NetworkDiscoveryObject");

    /// <summary>
    /// Strips the label, so "Team Code: 212345" yields "212345".
    /// </summary>
    private static string TeamCode => TextOf("TeamCodeText").Substring("Team Code: ".Length);

    [Fact]
    public void TitleShowsVersionAndPlayOpensTheCodeViewWithWelcome()
    {
        // Picking a role leaves the first scene for the lobby title view. With no network error
        // stored, the message panel stays closed.
        Run("click ChooseTeamLead");
        Assert.Equal("Version # 1.1", TextOf("BuildNumber"));
        Assert.False(Shown("CreateOrEnterCodeView"));
        Assert.False(Shown("MessagePanel"));

        Run("click PlayButton");
        Assert.True(Shown("CreateOrEnterCodeView"));
        Assert.True(GlobalSettings.PassedTitleScreen);
        Assert.False(Shown("QuitButton"));
        // The Quit button only appears once the first welcome message has been written out, which
        // takes up to four seconds of game time here.
        Run("wait 4");
        Assert.Equal(Dialogue.WelcomeMessages[0], TextOf("Text"));
        Assert.True(Shown("QuitButton"));

        Run("click CreateOrEnterCodeBackButton");
        Assert.False(Shown("CreateOrEnterCodeView"));
    }

    [Fact]
    public void ErrorLeftByADisconnectShowsOnce()
    {
        // An error stored before the lobby loads is shown once and then cleared, so reloading the
        // lobby shows no panel.
        GlobalSettings.NetworkError = "Lost";
        Run("click ChooseTeamLead");
        Assert.Equal("Lost", TextOf("MessagePanelText"));
        Reload("Intro_1_Lobby");
        Assert.False(Shown("MessagePanel"));
    }

    [Fact]
    public void CreateWifiTeamBroadcastsAndHostsUntilBack()
    {
        // The countdown starts at 150, which the Internet case reads before any wait, so two
        // seconds later it shows 148.
        Run("click ChooseTeamLead", "click PlayButton", "click CreateWifiGameButton", "wait 2");
        Assert.Matches("^[1-4][0-9]{5}$", TeamCode);
        // Broadcast data is the code plus the version, for example "212345" + "1.1" = "2123451.1".
        Assert.Equal(TeamCode + "1.1", Discovery.broadcastData);
        Assert.True(Discovery.isServer);
        Assert.True(NetworkServer.active);
        Assert.Equal("148", TextOf("TimeText"));

        // Kept in a local because Back may remove or replace the object that the Discovery
        // property would find, and the check must be on this same instance.
        var discovery = Discovery;
        Run("click TeamCodeBackButton");
        Assert.False(NetworkServer.active);
        Assert.False(discovery.isServer);
    }

    [Fact]
    public void WifiHostStopsWhenTheCountdownEnds()
    {
        // At 149 seconds the host is still up. The extra 1.1 seconds pass the 150-second mark, so
        // hosting stops and the team view closes.
        Run("click ChooseTeamLead", "click PlayButton", "click CreateWifiGameButton", "wait 149");
        Assert.True(NetworkServer.active);
        Run("wait 1.1");
        Assert.False(NetworkServer.active);
        Assert.False(Shown("TeamCodeViewController"));
    }

    [Fact]
    public void JoinWifiTeamByCodeJoinsTheBroadcaster()
    {
        // The broadcast announces team 399999, which never matches the typed code. Five digits
        // open nothing. The sixth starts the search and clears the code display.
        Run("click ChooseTeamMember", "click PlayButton", "broadcast 3999991.1");
        Type("21234");
        Assert.False(Shown("TeamCodeViewController"));
        Type("5");
        Assert.Contains("Looking for <b>Wifi</b>", TextOf("TeamCodingHeadingText"));
        Assert.Equal("", TextOf("CodeText"));

        // After 1.2 seconds discovery is listening. A broadcast for 212345 at version 1.1 then
        // joins the host at localhost and stops listening.
        Run("wait 1.2");
        Assert.True(Discovery.isClient);
        Run("broadcast 2123451.1", "wait 1");
        Assert.Contains("<b>Wifi</b> game joined", TextOf("TeamCodingHeadingText"));
        Assert.True(NetworkClient.active);
        Assert.Equal("localhost", NetworkManager.singleton.networkAddress);
        Assert.False(Discovery.isClient);
    }

    [Fact]
    public void WifiJoinerSeesVersionTimeoutAndBack()
    {
        // This broadcast matches the code but carries version "1.0" instead of "1.1", so the join
        // is refused with a message and no client starts.
        Run("click ChooseTeamMember", "click PlayButton", "broadcast 2123451.0");
        Type("212345");
        Run("wait 1");
        Assert.Contains("Version mismatch", TextOf("MessagePanelText"));
        Assert.False(Shown("TeamCodeViewController"));
        Assert.False(NetworkClient.active);

        // No phone broadcasts 311111. At 29.5 seconds the earlier message still shows, and by 30.5
        // seconds the search has given up with "Game not found".
        Type("311111");
        Run("wait 29.5");
        Assert.Contains("Version mismatch", TextOf("MessagePanelText"));
        Run("wait 1");
        Assert.Contains("Game not found", TextOf("MessagePanelText"));
        Assert.False(Shown("TeamCodeViewController"));
        Assert.False(Discovery.isClient);

        // Back during a search closes the view, and within 0.2 seconds discovery stops listening.
        Type("311111");
        Run("click TeamCodeBackButton", "wait 0.2");
        Assert.False(Shown("TeamCodeViewController"));
        Assert.False(Discovery.isClient);
    }

    [Fact]
    public void CreateInternetTeamNamesItsMatchAndHosts()
    {
        // Internet codes start with 5 to 8, and the countdown shows the full 150 right away.
        Run("click ChooseTeamLead", "click PlayButton", "click CreateInternetGameButton");
        Assert.Matches("^[5-8][0-9]{5}$", TeamCode);
        Assert.Contains("<b>Internet</b> game started", TextOf("TeamCodingHeadingText"));
        Assert.Equal("150", TextOf("TimeText"));
        Assert.True(NetworkServer.active);
        var listed = new List<MatchInfoSnapshot>();
        // Listing matches filtered by the team code finds exactly one, named code plus version.
        // After Back an unfiltered list is empty, so the match is gone.
        new NetworkMatch().ListMatches(0, 20, TeamCode, true, 0, 0, (success, info, matches) => listed = matches);
        Assert.Equal(TeamCode + "1.1", Assert.Single(listed).name);

        Run("click TeamCodeBackButton");
        new NetworkMatch().ListMatches(0, 20, "", true, 0, 0, (success, info, matches) => listed = matches);
        Assert.Empty(listed);
    }

    [Fact]
    public void JoinInternetTeamByCode()
    {
        Run("click ChooseTeamMember", "click PlayButton", "match 9123451.1");
        Type("912345");
        Assert.Contains("<b>Internet</b> game joined", TextOf("TeamCodingHeadingText"));
        Assert.True(NetworkClient.active);
    }

    [Fact]
    public void InternetJoinerSeesVersionFailureOrNothing()
    {
        // The match for 500000 has version "1.0", and 600000 is created by another phone. No match
        // exists for 700000, so that attempt closes the view silently.
        Run("click ChooseTeamMember", "click PlayButton", "match 5000001.0");
        OtherPhones.CreateMatch("6000001.1", 1);
        Type("700000");
        Assert.False(Shown("MessagePanel"));
        Assert.False(Shown("TeamCodeViewController"));
        Type("500000");
        Assert.Contains("Version mismatch", TextOf("MessagePanelText"));
        Type("600000");
        Assert.Contains("check your internet connection", TextOf("MessagePanelText"));
        Assert.False(NetworkClient.active);
        Assert.False(Shown("TeamCodeViewController"));
    }

    [Fact]
    public void FirstDigitChoosesTheTransport()
    {
        // A code starting with 0 opens nothing, one starting with 4 listens for broadcasts, and
        // one starting with 9 goes to matchmaking without discovery.
        Run("click ChooseTeamMember", "click PlayButton", "match 0000001.1");
        Type("000000");
        Assert.False(Shown("TeamCodeViewController"));
        Type("400000");
        Assert.True(Discovery.isClient);
        Run("click TeamCodeBackButton", "wait 0.2", "match 9000001.1");
        Type("900000");
        Assert.False(Discovery.isClient);
        Assert.Contains("<b>Internet</b>", TextOf("TeamCodingHeadingText"));
    }

    [Fact]
    public void TeamOfThreeReachesTheMenuWithEachConnection()
    {
        // The host counts as connection 0, and each "join" adds the next id. The third connection
        // moves everyone to the menu and sets the networked monkey.
        HostTeam();
        Assert.Equal("Intro_4_Simplified_Menu", ActiveScene);
        Assert.Equal(new[] { 0, 1, 2 }, StaticServerSettings.NetworkConnections.ConvertAll(c => c.connectionId));
        Assert.IsType<NetworkedMonkey>(GlobalSettings.NetworkedMonkey);
    }

    [Fact]
    public void PhoneLeavingTheLobbyFreesItsPlace()
    {
        // After one join and one leave only the host's connection remains. Two more joins are
        // needed before the menu loads, so the team must again reach three.
        Run("click ChooseTeamLead", "click PlayButton", "click CreateWifiGameButton", "join", "leave 1");
        Assert.Equal("Intro_1_Lobby", ActiveScene);
        Assert.Single(StaticServerSettings.NetworkConnections);
        Assert.True(NetworkServer.active);
        Run("join");
        Assert.Equal("Intro_1_Lobby", ActiveScene);
        Run("join");
        Assert.Equal("Intro_4_Simplified_Menu", ActiveScene);
    }

    [Fact]
    public void PhoneLeavingTheGameSendsTheHostBackWithTheMessage()
    {
        HostTeam();
        // Once the team is past the lobby, a leaving phone stops the server and returns the host
        // to the lobby with the quit message.
        Run("leave 2");
        Assert.Equal("Intro_1_Lobby", ActiveScene);
        Assert.False(NetworkServer.active);
        Assert.Contains("One of you collaborators has quit", TextOf("MessagePanelText"));
    }

    [Fact]
    public void DroppedJoinerClosesTheTeamViewInTheLobbyElseTheMessageWaits()
    {
        // A drop while still in the lobby closes the team view at once and stores no error; the
        // client is inactive after the next frame. A drop during a puzzle instead returns to the
        // lobby showing the quit message.
        Run("click ChooseTeamMember", "click PlayButton", "match 9123451.1");
        Type("912345");
        var teamView = Host.Find("TeamCodeViewController");
        OtherPhones.DropThisPhone();
        Assert.False(teamView.activeSelf);
        Assert.Null(GlobalSettings.NetworkError);
        Run("wait 0");
        Assert.False(NetworkClient.active);

        Type("912345");
        Reload("SimpleCodePuzzle");
        Run("drop");
        Assert.Equal("Intro_1_Lobby", ActiveScene);
        Assert.Contains("One of you collaborators has quit", TextOf("MessagePanelText"));
    }

    [Fact]
    public void QuitStopsTheHostOrTheJoiner()
    {
        HostTeam();
        // The host quits through the confirm dialog. A joiner quits through Quit on a spawned game
        // player, which stops its client.
        Run("click QuitButton", "click ConfirmButton");
        Assert.False(NetworkServer.active);
        Assert.Equal("Intro_1_Lobby", ActiveScene);

        Run("match 9123451.1");
        Type("912345");
        var gamePlayer = Object.Instantiate(((LobbyManager)NetworkManager.singleton).gamePlayerPrefab);
        gamePlayer.GetComponent<INetworkedMonkey>().Quit();
        Assert.False(NetworkClient.active);
    }
}
