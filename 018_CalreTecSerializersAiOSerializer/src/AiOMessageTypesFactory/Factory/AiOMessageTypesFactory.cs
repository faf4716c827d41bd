/*
 * Builds the message set for a factory id. The switch picks typed collectors for the export
 * contracts that belong to the id. Each collector is added to a new DataDictionaryMessageTypes
 * that carries the version derived from the id, then the catalog is added. Every call builds a new
 * set, and nothing is kept between calls.
 */
#region Using Directives
using System;
using CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory.Collector;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.Serializers;

#endregion

namespace CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory.Factory {
    /// <summary>
    /// Collects the messages of this assembly exported under the contracts of the factory id. The
    /// last two digits of the id give the data dictionary version, e.g. 1105 gives "1.0.5".
    /// </summary>
    public class AiOMessageTypesFactory : IAiOMessageTypesFactory {
        /// <summary>
        /// An id with no case below throws NotImplementedException, so a new AiOFactoryId member
        /// needs its own case.
        /// </summary>
        public IAiOMessageTypes CreateInstance(AiOFactoryId type) {
            IAiOMessageTypesCollector[] collectors;
            switch (type) {
                case AiOFactoryId.Init:
                    collectors = new IAiOMessageTypesCollector[] { new AiOMessageTypesCollector<IAiOMessageTypeInit>() };
                    break;
                case AiOFactoryId.SwitchMode:
                    collectors = new IAiOMessageTypesCollector[] { new AiOMessageTypesCollector<IAiOMessageType>() };
                    break;
                case AiOFactoryId.Cog105:
                    // The Cog and MTX sets join three contracts: the common one, the family one
                    // and the data dictionary one for their version.
                    collectors = new IAiOMessageTypesCollector[] { new AiOMessageTypesCollector<IAiOMessageType>(), new AiOMessageTypesCollector<IAiOMessageTypeCog>(), new AiOMessageTypesCollector<IAiOMessageTypeDD105>() };
                    break;
                case AiOFactoryId.Cog106:
                    collectors = new IAiOMessageTypesCollector[] { new AiOMessageTypesCollector<IAiOMessageType>(), new AiOMessageTypesCollector<IAiOMessageTypeCog>(), new AiOMessageTypesCollector<IAiOMessageTypeDD106>() };
                    break;
                case AiOFactoryId.MTX107:
                    collectors = new IAiOMessageTypesCollector[] { new AiOMessageTypesCollector<IAiOMessageType>(), new AiOMessageTypesCollector<IAiOMessageTypeMTX>(), new AiOMessageTypesCollector<IAiOMessageTypeDD107>() };
                    break;
                case AiOFactoryId.MTX108:
                    collectors = new IAiOMessageTypesCollector[] { new AiOMessageTypesCollector<IAiOMessageType>(), new AiOMessageTypesCollector<IAiOMessageTypeMTX>(), new AiOMessageTypesCollector<IAiOMessageTypeDD108>() };
                    break;
                case AiOFactoryId.InitBle:
                    // The BLE ids each use a single BLE contract, without the common
                    // IAiOMessageType contract.
                    collectors = new IAiOMessageTypesCollector[] { new AiOMessageTypesCollector<IAiOMessageTypeInit_BLE>() };
                    break;
                case AiOFactoryId.MTXBle108:
                    collectors = new IAiOMessageTypesCollector[] { new AiOMessageTypesCollector<IAiOMessageTypeMTX_BLE>() };
                    break;
                default:
                    throw new NotImplementedException("FactoryId Not Found In Create Instance method.");
            }

            // The remainder binds before the concatenation. For example, an id valued 1108 gives 8
            // and so "1.0.8". A remainder of 12 would give "1.0.12", and 0 would give "1.0.0".
            var types = new DataDictionaryMessageTypes("1.0." + (int)type % 100);
            // The collectors are added first and the catalog from this factory's own assembly
            // second.
            foreach (var collector in collectors) types.Add(collector);
            types.AddCatalog(typeof(AiOMessageTypesFactory).Assembly);
            return types;
        }

        /// <summary>
        /// A collector that also records the data dictionary version; callers receive it only as
        /// the IAiOMessageTypes return type.
        /// </summary>
        private class DataDictionaryMessageTypes : AiOMessageTypesCollector, IDataDictionaryFactoryId {
            public DataDictionaryMessageTypes(string dataDictionaryVersion) {
                DataDictionaryVersion = dataDictionaryVersion;
            }

            public string DataDictionaryVersion { get; }
        }
    }
}
