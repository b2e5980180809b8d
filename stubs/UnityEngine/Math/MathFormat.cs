// Stand-in for Unity's math types: shared number formatting for their ToString (not a Unity type).
using System.Globalization;

namespace UnityEngine
{
    internal static class MathFormat
    {
        // Formats with the invariant culture, like Unity, and prints a value that rounds to zero
        // without a minus sign ("0.0", not "-0.0").
        internal static string F(float v, string format)
        {
            string s = v.ToString(format, CultureInfo.InvariantCulture);
            if (s.Length > 1 && s[0] == '-')
            {
                bool allZero = true;
                for (int i = 1; i < s.Length; i++)
                {
                    char c = s[i];
                    if (c >= '1' && c <= '9') { allZero = false; break; }
                }
                if (allZero) s = s.Substring(1);
            }
            return s;
        }
    }
}
