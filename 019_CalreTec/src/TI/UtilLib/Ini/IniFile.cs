/*
 * Reads an ini stream into sections of name/value pairs in one pass, adds values through
 * InsertValue, and writes the sections back in order through IniSection.ToString. Section lookup
 * ignores case and new names are upper-cased, so "[Boot]" and "[BOOT]" fill one section named
 * "BOOT". Value lines before the first section header are dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TI.UtilLib.Ini
{
    /// <summary>
    /// An ini file: "[SECTION]" lines open a section, "NAME = value" lines fill it, lines starting with ';'
    /// or '#' are comments.
    /// </summary>
    public class IniFile
    {
        public string FileName;
        public List<IniSection> Sections;

        public IniFile(Stream iniStream, string fileName)
        {
            FileName = fileName;
            Sections = new List<IniSection>();
            IniSection section = null;
            var reader = new StreamReader(iniStream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // "[]" yields a section with an empty name. Later value lines go to the
                    // section opened last.
                    section = GetSection(line.Substring(1, line.Length - 2).Trim()) ?? AddSection(line.Substring(1, line.Length - 2).Trim());
                    continue;
                }
                // The split is at the first '=', so "A = b=c" stores name "A" with value "b=c". A
                // line starting with '=' or having none is skipped.
                var separator = line.IndexOf('=');
                if (section != null && separator > 0)
                    section.InsertValue(line.Substring(0, separator).Trim(), line.Substring(separator + 1).Trim());
            }
        }

        private IniSection GetSection(string sectionName)
        {
            return Sections.FirstOrDefault(s => string.Equals(s.SectionName, sectionName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The section is created when missing.
        /// </summary>
        public void InsertValue(string sectionName, string valueName, string value)
        {
            (GetSection(sectionName) ?? AddSection(sectionName)).InsertValue(valueName, value);
        }

        /// <summary>
        /// Each section is followed by a line break, so sections are separated by an empty line
        /// when IniSection.ToString ends with its own newline.
        /// </summary>
        public static string ToString(IniFile iniFile)
        {
            var bldr = new StringBuilder();
            foreach (var section in iniFile.Sections)
                bldr.AppendLine(IniSection.ToString(section));
            return bldr.ToString();
        }

        private IniSection AddSection(string sectionName)
        {
            var section = new IniSection(sectionName.ToUpper());
            Sections.Add(section);
            return section;
        }
    }
}
