/*
 * Request message that requires a response and filters result data by a start time and an end
 * time. Each time is carried as a uint count of seconds since the Unix epoch and exposed as a
 * DateTime.
 */
using System;
using System.Composition;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.ResultsDataFilter)]
    [Export(typeof(IAiOMessage.IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.ResultsDataFilter, typeof(ResultsDataFilterMessage))]
    [AiOSerializerMessage(AiOMessageIDType.ResultsDataFilter, AiOMessageTypeType.RequestRequiringResponse)]
    public class ResultsDataFilterMessage : AiOMessage
    {
        [CommParameter(0)]
        public uint startTime;

        [CommParameter(1)]
        public uint endTime;

        /// <summary>
        /// The getter adds the stored seconds to the epoch, so 86400 gives one day after it, with
        /// Kind Unspecified. The setter ignores the value's Kind and rounds to the nearest whole
        /// second, with midpoints going to even. It throws OverflowException for times more than
        /// half a second before the epoch or more than uint.MaxValue seconds after it.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(startTime));
            }

            set
            {
                startTime = Convert.ToUInt32(value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
            }
        }

        /// <summary>
        /// Uses the same conversion and the same limits as StartTime.
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                return new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(endTime));
            }

            set
            {
                endTime = Convert.ToUInt32(value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
            }
        }

        public ResultsDataFilterMessage()
            : base()
        {

        }
    }
}
