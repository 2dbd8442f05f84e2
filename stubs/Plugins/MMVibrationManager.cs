// Stand-in for the vibration plug-in, a device: each haptic prints a line that names its type.
using System;

namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type)
        {
            Console.WriteLine("Haptic: " + type);
        }
    }
}
