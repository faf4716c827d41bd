/*
 * Variant of AiOSerializer whose header is only the two-byte message id, with no message-type
 * byte. Messages implementing IMessageHeader are written with no header at all, their fields
 * starting at offset 0.
 */
using System;
using CalreTec.Serialization;
using CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.Messages;

namespace CalreTec.Serializers.AiOSerializer.Serializers
{
    public class BleSerializer : AiOSerializer
    {
        internal BleSerializer(IAiOMessageTypes aiOMessageTypes) :base(aiOMessageTypes)
        {
            // Replaces the base value of 3 after the base constructor runs, so Deserialize reads
            // fields from byte 2 and returns null for input under 2 bytes.
            StartIndex = 2;
        }

        protected override byte[] CalculateByteArray(AiOMessage aiOMessage, AiOSerializerMessageAttribute aiOSerializerMessageAttribute, int messageSize, out int startIndex)
        {
            byte[] byteArray;
            if (!(aiOMessage is IMessageHeader)) // regular message
            {
                messageSize += StartIndex;
                byteArray = new byte[messageSize];
                Array.Copy(BitConverter.GetBytes((UInt16) aiOSerializerMessageAttribute.MessageID), byteArray, 2); 
                // 2 bytes for message id
                startIndex = StartIndex;
            }
            else // header message, written without the message id
            {
                startIndex = 0;
                // The buffer is exactly GetSize bytes, with no room reserved for an id.
                byteArray = new Byte[messageSize];
            }

            return byteArray;
        }
    }
}
