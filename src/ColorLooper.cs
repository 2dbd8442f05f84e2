/*
 * Hands out colours from a fixed palette of 60, built from three ramps that each blend two RGB
 * channels while the third stays at zero. GetNextColor walks the palette with one shared static
 * index that wraps around, and GetColor picks by any index modulo the palette size; both rebuild
 * the full list on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ColorLooper
{
    static int levels = 10;
    static int numberOfColors = levels * 2 * 3;
    static int index = 0;
    
    static float r, g, b;

    public static Color GetNextColor()
    {
        Color color = Colors().ToList()[index];
        index = (index + 1) % numberOfColors;
        return color;
    }

    public static Color GetColor(int i)
    {
        // i must not be negative, because C# % keeps the sign of i and the list index would then
        // be out of range.
        Color color = Colors().ToList()[i % numberOfColors];
        return color;
    }

    static IEnumerable<Color> Colors()
    {
        foreach (var pair in ColorTween(levels)) yield return new Color(pair.Item1, pair.Item2, 0);
        foreach (var pair in ColorTween(levels)) yield return new Color(0, pair.Item1, pair.Item2);
        foreach (var pair in ColorTween(levels)) yield return new Color(pair.Item2, 0, pair.Item1);
    }

    /// <summary>
    /// The first loop keeps from at 1 and raises to through 0, 0.1 … 0.9; the second keeps to at
    /// 0.9 and lowers from through 1.0 … 0.1. With 10 levels, pair 0 is (1, 0), pair 10 is (1, 0.9)
    /// and pair 19 is (0.1, 0.9).
    /// </summary>
    static IEnumerable<Tuple<float, float>> ColorTween(int levelsPerHue)
    {
        float fromHue = 1;
        float toHue = 0;

        for (int i = 0; i < levelsPerHue; i++)
        {
            toHue = ((float) i) / levelsPerHue;
            yield return new Tuple<float, float>(fromHue, toHue);
        }

        for (int i = levelsPerHue; i > 0; i--)
        {
            fromHue = ((float) i) / levelsPerHue;
            yield return new Tuple<float, float>(fromHue, toHue);
        }
    }
}
