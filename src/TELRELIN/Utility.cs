using System;
using System.Text;
using UnityEngine;

namespace TELRELIN
{
    /// <summary>
    /// Helpers shared by the screens: a process-wide random generator (seeded by Initialize),
    /// colours, MD5 text and unique time-based ids.
    /// </summary>
    public static class Utility
    {
        /// <summary>Builds the cumulative weight of index from the one before it.</summary>
        public delegate int CumulativeFunc(int cumulative, int index, int prob);

        private static Random s_Random = new Random(Environment.TickCount);
        private static long s_LastBigTime;
        private static readonly object s_Lock = new object();

        public static void Initialize()
        {
            s_Random = new Random(Environment.TickCount);
        }

        /// <summary>0 &lt;= result &lt; max.</summary>
        public static int GetRandomInt(int max)
        {
            return s_Random.GetRandomInt(max);
        }

        /// <summary>min &lt;= result &lt;= max (both ends included).</summary>
        public static int GetRandomInt(int min, int max)
        {
            return s_Random.GetRandomInt(min, max);
        }

        public static float GetRandomFloat(float min, float max)
        {
            return s_Random.GetRandomFloat(min, max);
        }

        /// <summary>A colour packed as 0xRRGGBBAA.</summary>
        public static Color NewColor(uint rgba)
        {
            return new Color((rgba >> 24 & 0xff) / 255f, (rgba >> 16 & 0xff) / 255f, (rgba >> 8 & 0xff) / 255f, (rgba & 0xff) / 255f);
        }

        /// <summary>
        /// Components are 0..1, or 0..255 when any of them is above 1 (callers use both forms).
        /// </summary>
        public static Color NewColor(float r, float g, float b, float a)
        {
            if (r > 1f || g > 1f || b > 1f || a > 1f)
                return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
            return new Color(r, g, b, a);
        }

        /// <summary>Lowercase hex MD5 of the UTF-8 bytes of text.</summary>
        public static string MD5(string text)
        {
            return MD5(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>Lowercase hex MD5 of data.</summary>
        public static string MD5(byte[] data)
        {
            StringBuilder result = new StringBuilder();
            foreach (byte b in System.Security.Cryptography.MD5.HashData(data))
                result.Append(b.ToString("x2"));
            return result.ToString();
        }

        /// <summary>Current time in ticks, made strictly increasing so each call gives a new id.</summary>
        public static long BigTime()
        {
            lock (s_Lock)
            {
                s_LastBigTime = Math.Max(DateTime.UtcNow.Ticks, s_LastBigTime + 1);
                return s_LastBigTime;
            }
        }
    }
}
