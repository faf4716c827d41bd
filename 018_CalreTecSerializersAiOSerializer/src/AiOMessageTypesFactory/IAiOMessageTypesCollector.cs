/*
 * Extends the registry contract so that one collector can take in another and combine their types.
 */
#region Using Directives

#endregion

namespace CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory {
    public interface IAiOMessageTypesCollector : IAiOMessageTypes {
        #region Public members

        void Add(IAiOMessageTypesCollector factory);

        #endregion
    }
}
