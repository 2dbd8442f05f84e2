/*
 * Lists haptic feedback kinds; SenSenseButton clicks pass MediumImpact to
 * MMVibrationManager.Haptic.
 */
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Selection,
        Success,
        Warning,
        Failure,
        LightImpact,
        MediumImpact,
        HeavyImpact
    }
}
