using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CalreTec.Collection
{
    /// <summary>
    /// The most recently used files, newest first, kept in an XML file. The file is read on every
    /// call, so several instances on the same file agree.
    /// </summary>
    public class RecentFilesCollection
    {
        private const string FileElementName = "File";

        public RecentFilesCollection(int maxNumberOfFiles, string xmlFilePath, long maxXmlFileSize)
        {
            MaxNumberOfFiles = maxNumberOfFiles;
            XmlFilePath = xmlFilePath;
            MaxXmlFileSize = maxXmlFileSize;
        }

        private int MaxNumberOfFiles { get; }

        private string XmlFilePath { get; }

        /// <summary>A file larger than this many bytes is not read, and the list starts empty.</summary>
        private long MaxXmlFileSize { get; }

        public IList<string> GetFiles()
        {
            var file = new FileInfo(XmlFilePath);
            if (!file.Exists || file.Length > MaxXmlFileSize)
                return new List<string>();
            return XDocument.Load(XmlFilePath).Root.Elements(FileElementName).Select(e => e.Value).ToList();
        }

        /// <summary>Puts the file first; an earlier entry for it is dropped and the list is cut to MaxNumberOfFiles.</summary>
        public void Insert(string filepath)
        {
            var files = GetFiles();
            Remove(files, filepath);
            files.Insert(0, filepath);
            Save(files.Take(MaxNumberOfFiles));
        }

        public void Remove(string filepath)
        {
            var files = GetFiles();
            Remove(files, filepath);
            Save(files);
        }

        private static void Remove(IList<string> files, string filepath)
        {
            foreach (var file in files.Where(f => string.Equals(f, filepath, StringComparison.OrdinalIgnoreCase)).ToList())
                files.Remove(file);
        }

        private void Save(IEnumerable<string> files)
        {
            new XDocument(new XElement("RecentFiles", files.Select(f => new XElement(FileElementName, f)))).Save(XmlFilePath);
        }
    }
}
