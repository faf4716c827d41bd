/*
 * Reports whether the date and the time were set, holding each flag as a 16-bit number in its
 * field and as a bool through its property. The parameterless constructor leaves both flags at 0
 * (false), and the other constructor converts its two bools to 1 or 0. ToString reads the flags
 * back through the properties.
 */
using System;
using System.Composition;
using System.Text;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    [AiOSerializerMessage(AiOMessageIDType.ConfigDateTimeWasSet)]
    [Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.ConfigDateTimeWasSet, typeof(ConfigDateTimeWasSetMessage))]
    public class ConfigDateTimeWasSetMessage : AiOMessage
    {
        [CommParameter(0)]
        public	ushort dateWasSet;
        [CommParameter(1)]
        public	ushort timeWasSet;

        /// <summary>
        /// Convert.ToBoolean treats any nonzero field value as true, so 2 also reads as true, while
        /// setting true always stores 1.
        /// </summary>
        public bool TimeWasSet
        {
            get { return Convert.ToBoolean(timeWasSet); }
            set { timeWasSet = Convert.ToUInt16(value); }
        }

        public bool DateWasSet
        {
            get { return Convert.ToBoolean(dateWasSet); }
            set { dateWasSet = Convert.ToUInt16(value); }
        }

        public ConfigDateTimeWasSetMessage()
            : base()
        {
        }

        public ConfigDateTimeWasSetMessage(bool setDate, bool setTime)
            : base()
        {
            this.dateWasSet = Convert.ToUInt16(setDate);
            this.timeWasSet = Convert.ToUInt16(setTime);
        }

        /// <summary>
        /// Produces two lines, each ending in Environment.NewLine, for example "Date was set :
        /// True" followed by "Time was set : False".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder(string.Empty);
            sb.AppendLine("Date was set : " + this.DateWasSet);
            sb.AppendLine("Time was set : " + this.TimeWasSet);
            return sb.ToString();
        }
    }
}
