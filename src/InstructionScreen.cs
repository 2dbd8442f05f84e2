/*
 * Shows the instruction screen for the player's assigned role. On Start it looks up a title and an
 * instruction text keyed by GlobalSettings.MonkeyType, and for the Deaf role it also starts the
 * AudioSource on the scene object tagged AudioSource. The Ready button asks
 * GlobalSettings.NetworkedMonkey to move to the SimpleCodePuzzle scene through RequestScene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InstructionScreen : MonoBehaviour
{
    public Text Title;
    public Text Instructions;
    public Button Ready;

    private int _readyMonkeys;

    /// <summary>
    /// Holds titles for Deaf, Blind, Mute and Unset. SetupScene indexes this dictionary directly,
    /// so any other MonkeyType value would throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<MonkeyType, string> _title = new Dictionary<MonkeyType, string>
    {
        {MonkeyType.Deaf, "HEARING DEPRIVATION PHASE"},
        {MonkeyType.Blind, "SIGHT DEPRIVATION"},
        {MonkeyType.Mute, "SPEECH DEPRIVATION"},
        {MonkeyType.Unset, "SOMETHING HAS GONE VERY WRONG"}
    };

    /// <summary>
    /// Bodies use the same four keys as _title and contain &lt;b&gt; rich-text tags and \n
    /// paragraph breaks.
    /// </summary>
    private readonly Dictionary<MonkeyType, string> _instructions = new Dictionary<MonkeyType, string>
    {
        {
            MonkeyType.Deaf,
            "<b>You will not be able to hear your collaborators.</b>\n\nAttach your headphones (aural deprivation device) and select the music you'd like to use to drown out your two collaborators. If our beats aren't sick enough, feel free to mix your own. Adjust the volume to a comfortable level: the sound should be loud enough to make you deaf to outside noise without damaging your ears. If you can still hear your collaborators speaking, tell them to pipe down.\n\n<b>One of your collaborators will be able to see you, but should not be able to see your screen.</b>"
        },
        {
            MonkeyType.Blind,
            "<b>You will not be able to see your collaborators.</b>\n\nClose your eyes, put a paper bag over your head or turn away from your fellow agents so that you cannot see them. If necessary, check your phone screen periodically to make sure that it is still active and that you are not long distance calling your grandma.\n\nConnect and wear your <b>headphones</b>. You will require sound clues that are not necessarily available to your collaborators. Your headphones must not prevent you from hearing your collaborators."
        },
        {
            MonkeyType.Mute,
            "<b>You may not speak.</b>\n\nFrom now on, zip it. No talking. You can makes sounds, but not words. Put a sock in it if you like. Connect and wear your <b>headphones</b>. You will require sound clues that are not necessarily available to your collaborators. Your headphones must not prevent you from hearing your collaborators.\n\n<b>One of your collaborators will be able to see you, but should not be able to see your screen.</b>"
        },
        {
            MonkeyType.Unset,
            "Oops.\n\nIt seems you have not been correctly assigned a sensory deprivation. Try restart the application.\n\nIf that doesn't help, your planet will be scheduled for demolition."
        }
    };

    private void Start()
    {
        SetupScene(GlobalSettings.MonkeyType);
        // The lambda reads GlobalSettings.NetworkedMonkey at click time, not at Start, so that
        // object must exist by the time the player presses Ready.
        Ready.onClick.AddListener(() =>
        {
            GlobalSettings.NetworkedMonkey.RequestScene("SimpleCodePuzzle");
        });
    }

    private void SetupScene(MonkeyType monkeyType)
    {
        Title.text = _title[monkeyType];
        Instructions.text = _instructions[monkeyType];
        // Only the Deaf role gets audio here; every other role returns once the texts are set.
        if (monkeyType != MonkeyType.Deaf) return;
        // FindGameObjectWithTag returns null when no active object carries the AudioSource tag, so
        // a Deaf player's scene needs one or this line throws.
        var audioSource = GameObject.FindGameObjectWithTag("AudioSource").GetComponent<AudioSource>();
        audioSource.Play();
    }
}
