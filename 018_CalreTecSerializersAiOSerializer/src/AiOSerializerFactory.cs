/*
 * Picks and builds the serializer for an AiO factory id. Each call creates a new message-types
 * factory and takes from it the message-type table for that id. It then hands the table to a
 * serializer: the five non-BLE ids listed get AiOSerializer, which writes a three-byte header, and
 * the two BLE ids get BleSerializer, which writes a two-byte one.
 */
using System;
using CalreTec.Serialization;
using CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory;
using CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory.Factory;
using CalreTec.Serializers.AiOSerializer.Serializers;

namespace CalreTec.Serializers.AiOSerializer
{
    public class AiOSerializerFactory : IAiOSerializerFactory
    {
        #region private members

        private const string FactoryIdNotImplemented = "FactoryId Not Found In Create Instance method.";
        #endregion
        #region Public Functions
        public ISerializable CreateInstance(AiOFactoryId factoryId)
        {
            var tempFactory = new AiOMessageTypesFactory.Factory.AiOMessageTypesFactory();
            // The table is fetched before the switch, so the types factory receives the id even
            // when no case below matches it.
            IAiOMessageTypes messageTypes = tempFactory.CreateInstance(factoryId);
            ISerializable serializable;
            switch (factoryId)
            {
                case AiOFactoryId.Init:
                case AiOFactoryId.Cog105:
                case AiOFactoryId.Cog106:
                case AiOFactoryId.MTX107:
                case AiOFactoryId.MTX108:
                    serializable = new AiOSerializer.Serializers.AiOSerializer(messageTypes);
                    break;
                case AiOFactoryId.InitBle:
                case AiOFactoryId.MTXBle108:
                    serializable = new BleSerializer(messageTypes);
                    break;
                default:
                    throw new NotImplementedException(FactoryIdNotImplemented);
            }
            return serializable;
        }
        #endregion
    }
}
