/*
 * Runs the start menu: it resets the session settings, keeps this scene's audio source alive
 * across scenes, and wires buttons to load the intro, the Intro_4_Simplified_Menu scene or the
 * lobby. Choosing team lead or member records the choice in GlobalSettings.IsTeamLead before the
 * lobby loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TeamMemberController : MonoBehaviour
{
    public Button Intro;
    public Button ChooseTeamLead;
    public Button ChooseTeamMember;
    public Button StatsButton;
    public AudioSource AudioSource;

    void Start()
    {
        // The source kept from an earlier visit gives way to this scene's.
        if (GlobalSettings.AudioSource != null)
            Destroy(GlobalSettings.AudioSource.gameObject);
        // Runs after the old source is destroyed and before the new one is stored, because Reset
        // sets AudioSource to null.
        GlobalSettings.Reset();
        GlobalSettings.AudioSource = AudioSource;
        // Passing the component keeps its whole GameObject, which Unity only allows for a root
        // object.
        DontDestroyOnLoad(AudioSource);

        Intro.onClick.AddListener(() =>
        {
            SceneManager.LoadScene("Intro_Text");
        });

        ChooseTeamLead.onClick.AddListener(() =>
        {
            OnChoice(true);
        });

        ChooseTeamMember.onClick.AddListener(() =>
        {
            OnChoice(false);
        });

        StatsButton.onClick.AddListener(() =>
        {
            SceneManager.LoadScene("Intro_4_Simplified_Menu");
        });
    }

    void OnChoice(bool hasChosenTeamLead)
    {
        GlobalSettings.IsTeamLead = hasChosenTeamLead;
        SceneManager.LoadScene("Intro_1_Lobby");
    }
}
