/*
 * Contract for a message type registry: the collected metadata, plus a way to add an assembly to
 * scan for more types.
 */
#region Using Directives
using System.Collections.ObjectModel;
using System.Reflection;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

#endregion

namespace CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory {
    public interface IAiOMessageTypes {
        #region Public members

        Collection<IAiOMessageTypeMetadata> Types { get; }

        void AddCatalog(Assembly catalog);

        #endregion
    }
}
