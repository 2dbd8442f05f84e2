/*
 * A Button that gives click feedback and can flip to show a new sprite. Each click restarts a
 * 0.2-second overlay flash and triggers a medium haptic. It also plays a click sound, except in a
 * challenge scene when the monkey type is Deaf. Pressing scales the button to 0.95.
 * ChangeImageAnimation squeezes the button edge-on, swaps the sprite through ButtonWithImage, then
 * widens it back.
 */
using System.Collections;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Both components are fetched with GetComponent, on click and on the sprite swap.
/// </summary>
[RequireComponent(typeof(AudioSource), typeof(ButtonWithImage))]
public class SenSenseButton : Button
{
    private AudioClip _audioClip;
    public Image ClickFlash;
    private float _timer;
    /// <summary>
    /// Keeping the handles lets a repeat call stop the running coroutine before starting a fresh
    /// one.
    /// </summary>
    private Coroutine _clickFlash;
    private Coroutine _imageChange;

    protected override void Start()
    {
        base.Start();
        _audioClip = Resources.Load<AudioClip>("Audio/SFX/Click2");
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        // Restarts only the flash, so a running image swap still ends on its new sprite.
        if (_clickFlash != null)
            StopCoroutine(_clickFlash);
        _clickFlash = StartCoroutine(ShowClickFlash(0.2f));

        // Only Deaf players inside a challenge scene get no sound; elsewhere every type hears it.
        if (!ChallengeManager.ChallengeKeys.Contains(SceneManager.GetActiveScene().name) 
            || GlobalSettings.MonkeyType != MonkeyType.Deaf)
        {
            GetComponent<AudioSource>().PlayOneShot(_audioClip);
        }
            
        MMVibrationManager.Haptic(HapticTypes.MediumImpact);
        Debug.Log("Buzzzz...");
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);

        transform.localScale = state == SelectionState.Pressed ? new Vector3(0.95f, 0.95f, 0.95f) : Vector3.one;

        //default transition is super glintchy so I imitate it.
    }

    private IEnumerator ShowClickFlash(float timeLength)
    {
        _timer = timeLength;
        ClickFlash.gameObject.SetActive(true);
        yield return new WaitForSeconds(timeLength);
        ClickFlash.gameObject.SetActive(false);
    }

    public void ChangeImageAnimation(Sprite newImage)
    {
        if (_imageChange != null)
            StopCoroutine(_imageChange);
        _imageChange = StartCoroutine(ChangeImageAnimationInternal(newImage, 0.25f));
    }

    private IEnumerator ChangeImageAnimationInternal(Sprite newImage, float timeLength)
    {
        // Growth starts from the current scale, such as 0.95 while still pressed, and reaches 1 as
        // the squeeze ends.
        var startScale = transform.localScale.x;
        
        _timer = timeLength;
        yield return new WaitForSeconds(0.25f);

        while (_timer > 0f)
        {
            var growthScale = Mathf.Lerp(startScale, 1f,  1f - _timer / timeLength);
            // With timeLength 0.25 and _timer 0.125, x is cos(π/4), about 0.71, times growth; at
            // _timer 0 it reaches 0.
            transform.localScale = new Vector3(Mathf.Cos((1 - _timer / timeLength) * Mathf.PI / 2) * growthScale, growthScale, growthScale); //shrinks
            
            _timer -= Time.deltaTime;
            
            yield return new WaitForEndOfFrame();
        }
        
        GetComponent<ButtonWithImage>().SetImage(newImage);
        
        // _timer now climbs from at most 0, so the cosine runs from 0 back to 1 and the new sprite
        // widens into view.
        while (_timer < timeLength)
        {
            transform.localScale = new Vector3(Mathf.Cos((1 - _timer / timeLength) * Mathf.PI / 2), 1, 1);
            _timer += Time.deltaTime;
            
            yield return new WaitForEndOfFrame();
        }
        
        // The last frame step overshoots, so the scale is snapped exactly to one.
        transform.localScale = Vector3.one;
    }
}
