/*
 * Extension-method wrappers that pass objects and XML strings straight to SerializerHelper and add
 * no behaviour of their own.
 */
using CalreTec.Serialization;

namespace CalreTec.Extensions
{
    /// <summary>
    /// XML (de)serialization through <see cref="SerializerHelper"/>.
    /// </summary>
    public static class XmlSerializationExtensions
    {
        public static string XmlSerialize(this object obj)
        {
            return SerializerHelper.XmlSerialize(obj);
        }

        public static T XmlDeserialize<T>(this string xmlString)
        {
            return (T)SerializerHelper.XmlDeserialize<T>(xmlString);
        }
    }
}
