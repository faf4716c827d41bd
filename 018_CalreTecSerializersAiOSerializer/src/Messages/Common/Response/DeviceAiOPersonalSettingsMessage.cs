/*
 * Defines the personal-settings response message: ten raw public fields tagged with CommParameter
 * indices 0 to 9 hold five alarm times, an alarm-state word and four further values. Public
 * properties expose each field to XML, to data contracts and to the Visualize* attributes, and
 * every setter raises the inherited isDirty flag. The alarm properties convert a uint count of
 * seconds since 1970-01-01 to and from a DateTime. The state property casts a ushort to and from
 * UsersDailyAlarmsType.
 */
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System;
using System.Composition;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
	/// <summary>
	/// Registration follows the configuration message, keyed on DeviceAiOPersonalSettings, and this
	/// type is also marked [Serializable].
	/// </summary>
	[Serializable, AiOSerializerMessage(AiOMessageIDType.DeviceAiOPersonalSettings), Export(typeof(IAiOMessageType)), ExportAiOMessageType((int)AiOMessageIDType.DeviceAiOPersonalSettings, typeof(DeviceAiOPersonalSettingsMessage))]
	public class DeviceAiOPersonalSettingsMessage : AiOMessage
	{
		/// <summary>
		/// Each alarm field holds whole seconds since 1970-01-01 and has the same range as the
		/// device clock field: 0 up to uint.MaxValue, which falls in 2106.
		/// </summary>
		[XmlIgnore, CommParameter(0)]
		public uint usersDailyAlarmCommParameter1;

		[XmlIgnore, CommParameter(1)]
		public uint usersDailyAlarmCommParameter2;

		[XmlIgnore, CommParameter(2)]
		public uint usersDailyAlarmCommParameter3;

		[XmlIgnore, CommParameter(3)]
		public uint usersDailyAlarmCommParameter4;

		[XmlIgnore, CommParameter(4)]
		public uint usersDailyAlarmCommParameter5;

		/// <summary>
		/// Stored as a plain ushort rather than as the enum, so the property has to cast in both
		/// directions.
		/// </summary>
		[XmlIgnore, CommParameter(5)]
		public ushort usersDailyAlarmsState;

		[XmlIgnore, CommParameter(6)]
		public ushort param1;

		[XmlIgnore, CommParameter(7)]
		public ushort param2;

		[XmlIgnore, CommParameter(8)]
		public ushort param3;

		[XmlIgnore, CommParameter(9)]
		public ushort param4;

		[XmlElement("Alarm1"), VisualizeAttributeDateTime("Users Daily Alarm 1"), DataMember(IsRequired = false, Name = "UsersDailyAlarm1", Order = 10)]
		public virtual DateTime UsersDailyAlarm1
		{
			get
			{
				// The same conversion as the device clock. For example, a stored 3600 reads back
				// as 1970-01-01 01:00:00, and a time of day alone produces a date in early January
				// 1970.
				return new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(this.usersDailyAlarmCommParameter1));
			}
			set
			{
				// Rounds to whole seconds, to the even value on a tie. A date before 1970 or
				// beyond the uint range throws OverflowException before isDirty is set.
				this.usersDailyAlarmCommParameter1 = Convert.ToUInt32(value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
				this.isDirty = true;
			}
		}

		[XmlElement("Alarm2"), VisualizeAttributeDateTime("Users Daily Alarm 2"), DataMember(IsRequired = false, Name = "UsersDailyAlarm2", Order = 20)]
		public virtual DateTime UsersDailyAlarm2
		{
			get
			{
				return new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(this.usersDailyAlarmCommParameter2));
			}
			set
			{
				this.usersDailyAlarmCommParameter2 = Convert.ToUInt32(value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
				this.isDirty = true;
			}
		}

		[XmlElement("Alarm3"), VisualizeAttributeDateTime("Users Daily Alarm 3"), DataMember(IsRequired = false, Name = "UsersDailyAlarm3", Order = 30)]
		public virtual DateTime UsersDailyAlarm3
		{
			get
			{
				return new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(this.usersDailyAlarmCommParameter3));
			}
			set
			{
				this.usersDailyAlarmCommParameter3 = Convert.ToUInt32(value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
				this.isDirty = true;
			}
		}

		[XmlElement("Alarm4"), VisualizeAttributeDateTime("Users Daily Alarm 4"), DataMember(IsRequired = false, Name = "UsersDailyAlarm4", Order = 40)]
		public virtual DateTime UsersDailyAlarm4
		{
			get
			{
				return new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(this.usersDailyAlarmCommParameter4));
			}
			set
			{
				this.usersDailyAlarmCommParameter4 = Convert.ToUInt32(value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
				this.isDirty = true;
			}
		}

		[XmlElement("Alarm5"), VisualizeAttributeDateTime("Users Daily Alarm 5"), DataMember(IsRequired = false, Name = "UsersDailyAlarm5", Order = 50)]
		public virtual DateTime UsersDailyAlarm5
		{
			get
			{
				return new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(this.usersDailyAlarmCommParameter5));
			}
			set
			{
				this.usersDailyAlarmCommParameter5 = Convert.ToUInt32(value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
				this.isDirty = true;
			}
		}

		[XmlElement("AlarmState"), VisualizeAttributeEnum("Users Daily Alarms State", typeof(UsersDailyAlarmsType), 1), DataMember(IsRequired = false, Name = "UsersDailyAlarmsState", Order = 60)]
		public virtual UsersDailyAlarmsType UsersDailyAlarmsState
		{
			get
			{
				// An enum cast does not check its value, so a state number with no named member is
				// still returned, and ToString then prints it as a number.
				return (UsersDailyAlarmsType)this.usersDailyAlarmsState;
			}
			set
			{
				// Only the numeric value reaches the field. The enum member name is never stored.
				this.usersDailyAlarmsState = (ushort)value;
				this.isDirty = true;
			}
		}

		/// <summary>
		/// In this message the XML element name and the data-contract name match (both "Param1"),
		/// while the backing fields are lowercase.
		/// </summary>
		[XmlElement("Param1"), VisualizeAttributeRange(0, 1000, 10, 0.0, 1000.0, "Param1"), DataMember(IsRequired = false, Name = "Param1", Order = 70)]
		public ushort Param1
		{
			get
			{
				return this.param1;
			}
			set
			{
				this.param1 = value;
				this.isDirty = true;
			}
		}

		[XmlElement("Param2"), VisualizeAttributeRange(0, 1000, 10, 0.0, 1000.0, "Param2"), DataMember(IsRequired = false, Name = "Param2", Order = 80)]
		public ushort Param2
		{
			get
			{
				return this.param2;
			}
			set
			{
				this.param2 = value;
				this.isDirty = true;
			}
		}

		[XmlElement("Param3"), VisualizeAttributeRange(0, 1000, 10, 0.0, 1000.0, "Param3"), DataMember(IsRequired = false, Name = "Param3", Order = 90)]
		public ushort Param3
		{
			get
			{
				return this.param3;
			}
			set
			{
				this.param3 = value;
				this.isDirty = true;
			}
		}

		[XmlElement("Param4"), VisualizeAttributeRange(0, 1000, 10, 0.0, 1000.0, "Param4"), DataMember(IsRequired = false, Name = "Param4", Order = 100)]
		public ushort Param4
		{
			get
			{
				return this.param4;
			}
			set
			{
				this.param4 = value;
				this.isDirty = true;
			}
		}

		/// <summary>
		/// Unlike the configuration message, these lines carry no trailing comma separators. The
		/// alarm dates are formatted with the current culture.
		/// </summary>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder(string.Empty);
			stringBuilder.AppendLine("Users Daily Alarm 1 : " + this.UsersDailyAlarm1);
			stringBuilder.AppendLine("Users Daily Alarm 2 : " + this.UsersDailyAlarm2);
			stringBuilder.AppendLine("Users Daily Alarm 3 : " + this.UsersDailyAlarm3);
			stringBuilder.AppendLine("Users Daily Alarm 4 : " + this.UsersDailyAlarm4);
			stringBuilder.AppendLine("Users Daily Alarm 5 : " + this.UsersDailyAlarm5);
			stringBuilder.AppendLine("Users Daily Alarms State : " + this.UsersDailyAlarmsState);
			stringBuilder.AppendLine("Param 1 : " + this.Param1);
			stringBuilder.AppendLine("Param 2 : " + this.Param2);
			stringBuilder.AppendLine("Param 3 : " + this.Param3);
			stringBuilder.AppendLine("Param 4 : " + this.Param4);
			return stringBuilder.ToString();
		}
	}
}
