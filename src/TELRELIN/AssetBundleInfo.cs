/*
 * Holds one asset bundle's list entry (version, file name, size, CRC and a WWW link) and converts
 * it to and from tab-separated text fields. Parse builds an entry from fields that are already
 * split, and ToString writes the entry back in the same field order. The dotted version string and
 * its packed integer are kept in step, so setting either one recomputes the other.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace TELRELIN
{
    public class AssetBundleInfo
    {
        private string version;
        private int versionnum;
        private String filename;
        private int size;
        private uint crc;
        private WWW link;

        public AssetBundleInfo()
        {

        }

        public WWW Link
        {
            get { return link; }
            set { link = value; }
        }

        public string Version
        {
            get { return version; }
            set
            {
                version = value;
                // Dots are dropped before parsing, so "1.2.3.4.5" becomes 12345; any non-digit
                // part makes int.Parse throw.
                versionnum = int.Parse(value.Replace(".", string.Empty));
            }
        }
        public int VersionNum
        {
            get { return versionnum; }
            set
            {
                versionnum = value;

                // The last four digits each become one dotted part and the rest forms the first
                // part: 12345 gives "1.2.3.4.5" and 123456 gives "12.3.4.5.6".
                version = versionnum / 10000 + ".";
                long a = versionnum % 10000;
                version += a / 1000 + ".";

                a = versionnum % 1000;
                version += a / 100 + ".";

                a = versionnum % 100;
                version += a / 10 + ".";

                a = versionnum % 10;
                version += a.ToString();
            }
        }

        public String Filename
        {
            get { return filename; }
            set { filename = value; }
        }

        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        public uint CRC
        {
            get { return crc; }
            set { crc = value; }
        }

        public override String ToString()
        {
            // The CRC is written as eight lowercase hex digits, which Parse reads back with
            // HexNumber.
            return String.Format("{0}\t{1}\t{2}\t{3:x8}", new object[] { version, filename, size, crc });
        }

        public static AssetBundleInfo Parse(String[] subs)
        {
            // Lines with fewer than four fields, or starting with "//", yield null rather than an
            // entry.
            if (subs.Length >= 4 && !subs[0].StartsWith("//"))
            {
                return new AssetBundleInfo()
                {
                    Version = subs[0],
                    Filename = subs[1],
                    Size = Int32.Parse(subs[2]),
                    CRC = UInt32.Parse(subs[3], NumberStyles.HexNumber)
                };
            }
            else
            {
                return null;
            }
        }
    }
}
