using System.Globalization;
using UnityEngine;

public static class OGGameUtil
{
    /// <summary>
    /// Parses "RRGGBB" or "RRGGBBAA" into a Color; alpha is 1 when absent.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        float r = HexByte(hex, 0);
        float g = HexByte(hex, 2);
        float b = HexByte(hex, 4);
        float a = hex.Length == 8 ? HexByte(hex, 6) : 1f;

        return new Color(r, g, b, a);
    }

    static float HexByte(string hex, int start)
    {
        return byte.Parse(hex.Substring(start, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture) / 255f;
    }
}
