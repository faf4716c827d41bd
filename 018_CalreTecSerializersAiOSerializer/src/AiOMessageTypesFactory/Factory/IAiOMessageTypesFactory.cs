/*
 * Declares a factory that builds a message type registry for a given AiOFactoryId.
 */
#region Using Directives
using CalreTec.Serializers.AiOSerializer.Serializers;

#endregion

namespace CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory.Factory {
    public interface IAiOMessageTypesFactory {
        #region Public members

        IAiOMessageTypes CreateInstance(AiOFactoryId type);

        #endregion
    }
}
