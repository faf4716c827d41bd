/*
 * Holds one named section of INI data as a Hashtable of values. Names are stored upper-cased and
 * values lower-cased. Values that parse as unsigned integers, in decimal or with a 0x hex prefix,
 * are stored as uint, and everything else is stored as text. ToString renders the section back in
 * "[NAME]" and "KEY = value" form.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace TI.UtilLib.Ini
{
    public class IniSection
    {
        public string SectionName;
        public Hashtable SectionValues;

        public IniSection()
        {
            SectionName = null;
            SectionValues = new System.Collections.Hashtable();
        }

        public IniSection(string name)
        {
            SectionName = name;
            SectionValues = new System.Collections.Hashtable();
        }

        public IniSection(string name, Hashtable values)
        {
            SectionName = name;
            SectionValues = values;
        }

        /// <summary>
        /// The lookup name is upper-cased to match how TryInsertValue stores keys, so "Boot" and
        /// "BOOT" find the same entry; a missing key yields null from the Hashtable.
        /// </summary>
        public object GetValue(string valueName)
        {
            return SectionValues[valueName.ToUpper()];
        }

        public void InsertValue(string valueName, string value)
        {
            if (SectionValues == null)
            {
                SectionValues = new System.Collections.Hashtable();
            }

            // The bool result is discarded, so a failed parse such as "0xzz" leaves the section
            // unchanged and gives no signal to the caller.
            IniSection.TryInsertValue(this, valueName, value);
        }

        public void DeleteValue(string valueName)
        {
            if (SectionValues != null)
            {
                SectionValues.Remove(valueName.ToUpper());
            }
        }

        public override string ToString()
        {
            return IniSection.ToString(this);
        }

        public static bool TryInsertValue(IniSection section, string valueName, string value)
        {
            uint i;

            if ((section == null) || 
                (section.SectionValues == null))
            {
                return false;
            }

            valueName = valueName.ToUpper();
            // Values are lower-cased first, so a "0X" prefix is also recognized as hex.
            value = value.ToLower();

            // For example, "0x1F" becomes "0x1f", then "1f", which is stored as 31.
            if (value.StartsWith("0x"))
            {
                if (!uint.TryParse(value.Replace("0x", ""), NumberStyles.HexNumber, null, out i))
                {
                    return false;
                }

                section.SectionValues[valueName] = i;
            }
            else if (uint.TryParse(value, out i))
            {
                section.SectionValues[valueName] = i;
            }
            else
            {
                section.SectionValues[valueName] = value;
            }

            return true;
        }

        public static string ToString(IniSection section)
        {
            var bldr = new System.Text.StringBuilder();
            var strWriter = new StringWriter(bldr);

            strWriter.WriteLine("[{0}]", section.SectionName);

            // Entries come out in Hashtable order, which need not match the order they were
            // inserted.
            foreach (DictionaryEntry item in section.SectionValues)
            {
                strWriter.WriteLine("{0} = {1}", item.Key, item.Value);
            }

            return bldr.ToString();
        }
    }
}
