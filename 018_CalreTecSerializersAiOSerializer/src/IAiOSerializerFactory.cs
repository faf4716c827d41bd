/*
 * Declares a factory that returns a serializer for an AiOFactoryId; ISerializable here comes from
 * CalreTec.Serialization, not from System.Runtime.Serialization.
 */
#region Using Directives
using CalreTec.Serialization;
using CalreTec.Serializers.AiOSerializer.Serializers;

#endregion

namespace CalreTec.Serializers.AiOSerializer {
    /// <summary>
    /// Defines the <see cref="IAiOSerializerFactory" />
    /// </summary>
    public interface IAiOSerializerFactory {
        #region Public

        ISerializable CreateInstance(AiOFactoryId factoryId);

        #endregion
    }
}
