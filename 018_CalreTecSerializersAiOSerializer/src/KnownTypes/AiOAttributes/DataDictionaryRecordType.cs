/*
 * Identifies kinds of data dictionary record as ushort codes from 0 to 0x0C, with MedLibConfig at
 * 0 as the default. AllRecords takes 0x0C, one past the last record kind.
 */
#region Using Directives
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
	/// <summary>
	///     Defines set of allowed data dictionary record type
	/// </summary>
	public enum DataDictionaryRecordType : ushort
	{
		[EnumMember]
		[Description("Medical library configuration")]
		MedLibConfig = 0x0,

		[EnumMember]
		[Description("Device calibration")]
		DeviceCalibration = 0x1,

		/// <summary>
		/// Each management member comes just before the record it pairs with: 2 and 3 here, and
		/// likewise 4 and 5, and 9 and 0x0a.
		/// </summary>
		[EnumMember]
		[Description("Sample vector management")]
		SampleVectorManagement = 0x2,

		[EnumMember]
		[Description("Sample vector")]
		SampleVector = 0x3,

		[EnumMember]
		[Description("Measurement log management")]
		MeasurementLogManagement = 0x4,

		[EnumMember]
		[Description("Measurement log")]
		MeasurementLog = 0x5,

		/// <summary>
		/// DeviceConfiguration is 6 here, but its commands in DataDictMaintenanceType start at 1,
		/// so the two enums do not convert into each other by value.
		/// </summary>
		[EnumMember]
		[Description("Device configuration")]
		DeviceConfiguration = 0x6,

		[EnumMember]
		[Description("Device personalization")]
		DevicePersonalization = 0x7,

		[EnumMember]
		[Description("Personal settings")]
		PersonalSettings = 0x8,

		[EnumMember]
		[Description("Results history management")]
		ResultsHistoryManagement = 0x9,

		[EnumMember]
		[Description("Results history")]
		ResultsHistory = 0x0a,

		[EnumMember]
		[Description("Last measurement result")]
		LastMeasurementResult = 0x0b,

		[EnumMember]
		[Description("All Records")]
		AllRecords = 0x0c
	}
}
