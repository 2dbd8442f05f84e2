/*
 * Fires a medium-impact haptic pulse on every click of this GameObject's Button.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class HapticClick : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            MMVibrationManager.Haptic(HapticTypes.MediumImpact);
        });
    }
}
