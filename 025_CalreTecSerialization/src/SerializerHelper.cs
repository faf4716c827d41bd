/*
 * Wraps DataContractSerializer, XmlSerializer and BinaryFormatter in static save, load, serialize
 * and deserialize calls that target files, streams, strings or byte arrays. Each call builds a new
 * serializer for the object's runtime type or the requested type, so no state is shared between
 * calls. XML file loading first clears the read-only flag on the file through the private
 * attribute helpers. Binary deserialization resolves every type named in the stream through a
 * nested binder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

namespace CalreTec.Serialization
{
    /// <summary>
    /// Serializing Helper for files, Memorystreams
    /// </summary>
    public class SerializerHelper
    {
        /// <summary>DataContract Serialize to fileName</summary>
        public static void DataContractSave(string fileName, Object Object)
        {
            // FileMode.Create truncates an existing file, so a failed WriteObject can leave it
            // partly written.
            using (FileStream writer = new FileStream(fileName, FileMode.Create))
            {
                // The contract is taken from the runtime type, so a caller loading it back must
                // pass that same type.
                DataContractSerializer ser = new DataContractSerializer(Object.GetType());
                ser.WriteObject(writer, Object);
            }
        }

        /// <summary>DataContract Deserialize from fileName to T</summary>
        public static object DataContractLoad(string fileName, System.Type T)
        {
            using (FileStream reader = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                // A new quota instance carries the default reader limits, so larger documents fail
                // to read.
                using (XmlDictionaryReader dictionReader = XmlDictionaryReader.CreateTextReader(reader, new XmlDictionaryReaderQuotas()))
                {
                    DataContractSerializer ser = new DataContractSerializer(T);
                    // Passing true makes ReadObject check that the root element matches the
                    // contract of T and throw otherwise.
                    return ser.ReadObject(dictionReader, true);
                }
            }
        }

        /// <summary>Xml Serialize to fileName</summary>
        public static void XmlSave(string fileName, Object Object)
        {
            using (FileStream writer = new FileStream(fileName, FileMode.Create))
            {
                XmlSerializer ser = new XmlSerializer(Object.GetType());
                ser.Serialize(writer, Object);
            }
        }


        /// <summary>Xml Serialize to fileName with extraTypes</summary>
        public static void XmlSave(string fileName, Object Object, System.Type[] extraTypes)
        {
            using (FileStream writer = new FileStream(fileName, FileMode.Create))
            {
                XmlSerializer ser = new XmlSerializer(Object.GetType(), extraTypes);
                ser.Serialize(writer, Object);
            }
        }


        /// <summary>Xml Serialize to Stream</summary>
        public static void XmlSave(Stream memoryStream, Object Object, System.Type[] extraTypes)
        {
            // The caller owns the stream: it is neither disposed nor rewound, so its position ends
            // after the written XML.
            XmlSerializer ser = new XmlSerializer(Object.GetType(), extraTypes);
            ser.Serialize(memoryStream, Object);
        }

        /// <summary>Xml Deserialize from fileName to T</summary> 
        public static object XmlLoad(string fileName, System.Type T)
        {
            // The null arguments mean no extra types and no unknown-element handler.
            return XmlLoad(fileName, T, null, null);
        }


        /// <summary>Xml Deserialize from fileName to T with extraTypes</summary> 
        public static object XmlLoad(string fileName, System.Type T, System.Type[] extraTypes, XmlElementEventHandler unknownElement = null)
        {
            // This changes the file on disk as a side effect of loading, and it throws if the path
            // does not exist.
            SerializerHelper.RemoveAttribute(fileName, FileAttributes.ReadOnly);
            using (FileStream reader = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                XmlSerializer ser = new XmlSerializer(T, extraTypes);
                // The handler is attached only to this serializer instance and fires for elements
                // that T and the extra types do not map.
                if (unknownElement != null)
                    ser.UnknownElement += unknownElement;
                return ser.Deserialize(reader);
            }
        }

        /// <summary>Xml Serialize Object to string</summary>
        public static string XmlSerialize(object Object)
        {
            XmlSerializer ser = new XmlSerializer(Object.GetType());
            // Serializing through a StringWriter writes a UTF-16 encoding in the XML declaration.
            StringWriter strWriter = new StringWriter();
            ser.Serialize(strWriter, Object);
            return strWriter.ToString();
        }

        /// <summary>Xml Serialize Object to string</summary>
        public static string XmlSerialize(object Object, Type[] extraTypes)
        {
            XmlSerializer ser = new XmlSerializer(Object.GetType(), extraTypes);
            StringWriter strWriter = new StringWriter();
            ser.Serialize(strWriter, Object);
            return strWriter.ToString();
        }

        /// <summary>Xml Serialize Object to string</summary>
        public static string XmlSerialize(object Object, Type[] extraTypes, System.Text.Encoding encoding)
        {
            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            xmlSettings.Encoding = encoding;

            StringWriter strWriter = new StringWriter();
            using (XmlWriter writer = System.Xml.XmlWriter.Create(strWriter, xmlSettings))
            {                
                XmlSerializer ser = new XmlSerializer(Object.GetType(), extraTypes);
                ser.Serialize(writer, Object);
                return strWriter.ToString();
            }
        }

        /// <summary>XML String Deserialize to T</summary>
        public static object XmlDeserialize<T>(string xmlString)
        {
            // The result is typed as object, so the caller still has to cast it to T.
            return XmlDeserialize<T>(xmlString, null);
        }

        /// <summary>XML String Deserialize to T with extra types</summary>
        public static object XmlDeserialize<T>(string xmlString, System.Type[] extraTypes)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T), extraTypes);
            StringReader strReader = new StringReader(xmlString);
            return xmlSerializer.Deserialize(strReader);
        }

        /// <summary>Serialize a Object with BinaryFormatter to byte array</summary>
        public static byte[] BinarySerialize(Object Object)
        {
            byte[] byteArray;
            IFormatter bf = new BinaryFormatter();
            using (MemoryStream writer = new MemoryStream())
            {
                bf.Serialize(writer, Object);
                // ToArray copies the whole buffer regardless of the stream position.
                byteArray = writer.ToArray();
            }
            return byteArray;
        }

        /// <summary>Deserialize a byte array with BinaryFormatter to object without casting. Only
        /// types of the core library and of the CalreTec assemblies are bound.</summary>
        public static object BinaryDeserialize(byte[] array)
        {
            // The formatter asks the binder for every type named in the stream, so any type it
            // rejects stops the whole deserialization.
            IFormatter bf = new BinaryFormatter { Binder = new CalreTecTypesBinder() };
            using (MemoryStream reader = new MemoryStream(array))
            {
                return bf.Deserialize(reader);
            }
        }

        /// <summary>
        /// Resolves types only from the core library or from assemblies whose simple name starts
        /// with CalreTec, ignoring case, and throws for anything else.
        /// </summary>
        private sealed class CalreTecTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                var name = new AssemblyName(assemblyName).Name;
                var assembly = name == "mscorlib" || name == typeof(object).Assembly.GetName().Name ? typeof(object).Assembly
                    : name.StartsWith("CalreTec", StringComparison.OrdinalIgnoreCase) ? Assembly.Load(assemblyName) : null;
                // A null assembly, or a type name missing from an allowed assembly, both end in
                // the SerializationException.
                return assembly?.GetType(typeName) ?? throw new SerializationException("The type " + typeName + ", " + assemblyName + " is not allowed.");
            }
        }

        private static void RemoveAttribute(string path, FileAttributes attributeToRemove)
        {
            var attributes = File.GetAttributes(path);
            // Attributes are written back only when every bit of the requested flag is set, so
            // untouched files are not rewritten.
            if ((attributes & attributeToRemove)==attributeToRemove)
            {
                attributes = RemoveAttribute(attributes, attributeToRemove);
                File.SetAttributes(path, attributes);
            }
        }

        private static FileAttributes RemoveAttribute(FileAttributes attributes, FileAttributes attributesToRemove)
        {
            // For example, ReadOnly | Archive with ReadOnly removed leaves Archive, and bits that
            // are not set stay unchanged.
            return attributes & ~attributesToRemove;
        }
    }
}
