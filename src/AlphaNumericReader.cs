/*
 * Speaks a code aloud. PlayCode stops any reading already in progress and starts a coroutine; for
 * each character in turn, the coroutine plays the clip loaded from Resources under that
 * character's name, then waits PauseBetweenCharacters seconds before the next one.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Reads a code aloud, one character's clip after another.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AlphaNumericReader : MonoBehaviour
{
    public float PauseBetweenCharacters = 0.8f;

    public void PlayCode(string code)
    {
        StopAllCoroutines();
        StartCoroutine(Read(code));
    }

    private IEnumerator Read(string code)
    {
        foreach (var character in code)
        {
            GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>(character.ToString()));
            yield return new WaitForSeconds(PauseBetweenCharacters);
        }
    }
}
