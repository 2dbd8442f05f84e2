/*
 * Drives a team-code panel that shows host or client status text, runs a countdown for hosts and
 * for searching Wifi clients, and turns both the back button and the countdown's expiry into one
 * of three events. Each Show method fills the four texts, sets or hides the timer, records whether
 * this side is the server, then activates the panel. Awake wires the handlers that later read that
 * flag. Hosts get a single event for both dismissal and timeout, while clients get separate
 * dismissal and timeout events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TeamCodeViewController : MonoBehaviour
{
    public Button TeamCodeBackButton;

    public Text TeamCodingHeadingText;
    public Text TeamCodingSubHeadingText;
    public Text TeamCodeText;
    public Text TeamCodeWaitingText;

    /// <summary>
    /// Host screens pass 150 and Wifi client searches pass 30, unchanged, to
    /// CountdownTimer.SetTime.
    /// </summary>
    const int HostCountdownTime = 150;
    const int WifiClientCountdownTime = 30;

    public CountdownTimer CountdownTimer;

    public event Action OnHostDismissedOrTimeout;
    public event Action OnClientDismissed;
    public event Action OnClientTimeout;

    /// <summary>
    /// Set by every Show method and read by both handlers in Awake to choose which event to raise.
    /// Before any Show method runs it is false, so those handlers take the client path.
    /// </summary>
    bool _isServer;

    private void Awake()
    {
        TeamCodeBackButton.onClick.AddListener(() =>
        {
            if (_isServer)
            {
                OnHostDismissedOrTimeout?.Invoke();
            }
            else
            {
                OnClientDismissed?.Invoke();
            }
        });
        // Routes the same way as the back button, except that a client gets OnClientTimeout rather
        // than OnClientDismissed, so listeners can tell a timeout from a user cancel.
        this.CountdownTimer.OnCountdownReached += () =>
        {
            if (_isServer)
            {
                OnHostDismissedOrTimeout?.Invoke();
            }
            else
            {
                OnClientTimeout?.Invoke();
            }
        };
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void ShowWifiHost(string teamCode)
    {
        TeamCodingHeadingText.text = "<b>Wifi</b> game started";
        TeamCodingSubHeadingText.text = "(All participants must be on the same wifi network.)";
        TeamCodeText.text = $"Team Code: {teamCode}";
        TeamCodeWaitingText.text = "Waiting for collaborators to join team...";

        this.CountdownTimer.SetTime(HostCountdownTime);
        this.CountdownTimer.gameObject.SetActive(true);
        _isServer = true;
        Show();
    }

    /// <summary>
    /// Matches ShowWifiHost apart from the wording, with the same 150 host countdown.
    /// </summary>
    public void ShowInternetHost(String teamCode)
    {
        TeamCodingHeadingText.text = "<b>Internet</b> game started";
        TeamCodingSubHeadingText.text = "(All participants must be connected to the internet.)";
        TeamCodeText.text = $"Team Code: {teamCode}";
        TeamCodeWaitingText.text = "Waiting for collaborators to join team...";

        this.CountdownTimer.SetTime(HostCountdownTime);
        this.CountdownTimer.gameObject.SetActive(true);
        _isServer = true;
        Show();
    }

    public void ShowWifiClientSearch(string teamCode)
    {
        TeamCodingHeadingText.text = "Looking for <b>Wifi</b> Game";
        TeamCodingSubHeadingText.text = "(All participants must be on the same wifi network.)";
        TeamCodeText.text = $"Team Code: {teamCode}";
        TeamCodeWaitingText.text = $"Looking for game with team code {teamCode}.";

        this.CountdownTimer.SetTime(WifiClientCountdownTime);
        this.CountdownTimer.gameObject.SetActive(true);
        _isServer = false;
        Show();
    }

    /// <summary>
    /// Raises the client-dismissed event directly, whatever _isServer holds.
    /// </summary>
    public void CancelWifisearch()
    {
        OnClientDismissed?.Invoke();
    }

    public void ShowWifiClientFound(string teamCode)
    {
        TeamCodingHeadingText.text = "Success. <b>Wifi</b> game joined.";
        TeamCodingSubHeadingText.text = "(All participants must be on the same wifi network.)";
        TeamCodeText.text = $"Team Code: {teamCode}";
        TeamCodeWaitingText.text = "Waiting for final collaborator to join team...";

        // Hides the timer without calling SetTime; the next Show method that shows the timer sets
        // its time first.
        this.CountdownTimer.gameObject.SetActive(false);
        _isServer = false;
        Show();
    }

    /// <summary>
    /// Mirrors ShowWifiClientFound for internet games and likewise marks this side as a client.
    /// </summary>
    public void ShowInternetFound(string teamCode)
    {
        TeamCodingHeadingText.text = "Success. <b>Internet</b> game joined.";
        TeamCodingSubHeadingText.text = "(All participants must be connected to the internet.)";
        TeamCodeText.text = $"Team Code: {teamCode}";
        TeamCodeWaitingText.text = "Waiting for final collaborator to join team...";

        this.CountdownTimer.gameObject.SetActive(false);
        _isServer = false;
        Show();
    }
}
