/*
 * Declares contracts for turning objects into byte arrays and back, registering an assembly's
 * catalog, and holding an integer token on message headers.
 */
using System.Reflection;

namespace CalreTec.Serialization
{
    public interface ICatalogAddable
    {
        void AddCatalog(Assembly assembly);
    }

    
    public interface ISerializable : ICatalogAddable
    {
     
        byte[] Serialize(object Object);
        object Deserialize(byte[] byteArray);
        object Deserialize(byte[] byteArray, int offset);
        bool IsSupportedObject(object Object);

        /// <summary>
        /// Sizes are looked up by a ushort message id, not by an object instance.
        /// </summary>
        int GetObjectSize(ushort messageId);            
    }

    public interface IMessageHeader
    {
        int Token { get; set; }
    }
    
}
