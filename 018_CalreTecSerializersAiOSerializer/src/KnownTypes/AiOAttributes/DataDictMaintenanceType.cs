/*
 * Lists data dictionary maintenance commands as ushort codes from 0x01 to 0x2B. Codes 0x01–0x24
 * form nine blocks of four, each ordered Save, Load, Erase, Corrupt for one area. Codes 0x25–0x2B
 * are seven separate commands on system time, date and self-test. No member has the value 0, so
 * default(DataDictMaintenanceType) is not a named command.
 */
#region Using Directives
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
	/// <summary>
	///     Defines the data dictionary maintenance commands enumeration
	/// </summary>
	public enum DataDictMaintenanceType : ushort
	{
		/// <summary>
		/// Block k starts its Save at 4k−3; DeviceConfiguration is block 1, so its codes run from 1
		/// to 4.
		/// </summary>
		[EnumMember]
		[Description("Save Device Configuration to NVM")]
		DeviceConfigurationSaveToNVM = 0x1,
		[EnumMember]
		[Description("Load Device Configuration from NVM")]
		DeviceConfigurationLoadFromNVM = 0x02,
		[EnumMember]
		[Description("Erase Device Configuration from NVM")]
		DeviceConfigurationEraseNVM = 0x03,
		[EnumMember]
		[Description("Corrupt Device Configuration in NVM")]
		DeviceConfigurationCorruptNVM = 0x04,

		/// <summary>
		/// Block 2: 4·2−3 = 5, so these codes run from 0x05 to 0x08.
		/// </summary>
		[EnumMember]
		[Description("Save Device Calibration to NVM")]
		DeviceCalibrationSaveToNVM = 0x05,
		[EnumMember]
		[Description("Load Device Calibration from NVM")]
		DeviceCalibrationLoadFromNVM = 0x06,
		[EnumMember]
		[Description("Erase Device Calibration from NVM")]
		DeviceCalibrationEraseNVM = 0x07,
		[EnumMember]
		[Description("Corrupt Device Calibration in NVM")]
		DeviceCalibrationCorruptNVM = 0x08,

		/// <summary>
		/// Block 3 runs from 0x09 to 0x0c; the lower-case hex letters give 10, 11 and 12.
		/// </summary>
		[EnumMember]
		[Description("Save Device Personalization to NVM")]
		DevicePersonalizationSaveToNVM = 0x09,
		[EnumMember]
		[Description("Load Device Personalization from NVM")]
		DevicePersonalizationLoadFromNVM = 0x0a,
		[EnumMember]
		[Description("Erase Device Personalization from NVM")]
		DevicePersonalizationEraseNVM = 0x0b,
		[EnumMember]
		[Description("Corrupt Device Personalization in NVM")]
		DevicePersonalizationCorruptNVM = 0x0c,

		/// <summary>
		/// Block 4 runs from 0x0d to 0x10, which is 13 to 16; it crosses into the next hex digit
		/// with no gap.
		/// </summary>
		[EnumMember]
		[Description("Save Personal Settings to NVM")]
		PersonalSettingsSaveToNVM = 0x0d,
		[EnumMember]
		[Description("Load Personal Settings from NVM")]
		PersonalSettingsLoadFromNVM = 0x0e,
		[EnumMember]
		[Description("Erase Personal Settings from NVM")]
		PersonalSettingsEraseNVM = 0x0f,
		[EnumMember]
		[Description("Corrupt Personal Settings in NVM")]
		PersonalSettingsCorruptNVM = 0x10,

		/// <summary>
		/// Block 5: 4·5−3 = 17 = 0x11. These codes do not follow DataDictionaryRecordType, where
		/// MedLibConfig is 0.
		/// </summary>
		[EnumMember]
		[Description("Save MedLib Configuration to NVM")]
		MedLibConfigSaveToNVM = 0x11,
		[EnumMember]
		[Description("Load MedLib Configuration from NVM")]
		MedLibConfigLoadFromNVM = 0x12,
		[EnumMember]
		[Description("Erase MedLib Configuration from NVM")]
		MedLibConfigEraseNVM = 0x13,
		[EnumMember]
		[Description("Corrupt MedLib Configuration in NVM")]
		MedLibConfigCorruptNVM = 0x14,

		/// <summary>
		/// Leading zeros do not change the value: 0x015 equals 0x15, decimal 21, the Save of block
		/// 6.
		/// </summary>
		[EnumMember]
		[Description("Save Result History Management to NVM")]
		ResultHistoryManagementSaveToNVM = 0x015,
		[EnumMember]
		[Description("Load Result History Management from NVM")]
		ResultHistoryManagementLoadFromNVM = 0x016,
		[EnumMember]
		[Description("Erase Result History Management from NVM")]
		ResultHistoryManagementEraseNVM = 0x017,
		[EnumMember]
		[Description("Corrupt Result History Management in NVM")]
		ResultHistoryManagementCorruptNVM = 0x018,

		/// <summary>
		/// Block 7 Save: 4·7−3 = 25 = 0x19.
		/// </summary>
		[EnumMember]
		[Description("Save Result History Entry to NVM")]
		ResultHistoryEntrySaveToNVM = 0x019,
		[EnumMember]
		[Description("Load Result History Entry from NVM")]
		ResultHistoryEntryLoadFromNVM = 0x01a,
		[EnumMember]
		[Description("Erase Result History Entry from NVM")]
		ResultHistoryEntryEraseNVM = 0x01b,
		[EnumMember]
		[Description("Corrupt Result History Entry in NVM")]
		ResultHistoryEntryCorruptNVM = 0x01c,

		/// <summary>
		/// Block 8 runs from 0x1d to 0x20; its Corrupt code, 0x020, is decimal 32.
		/// </summary>
		[EnumMember]
		[Description("Save Last Measurement Results to NVM")]
		LastMeasurementResultsSaveToNVM = 0x01d,
		[EnumMember]
		[Description("Load Last Measurement Results from NVM")]
		LastMeasurementResultsLoadFromNVM = 0x01e,
		[EnumMember]
		[Description("Erase Last Measurement Results from NVM")]
		LastMeasurementResultsEraseNVM = 0x01f,
		[EnumMember]
		[Description("Corrupt Last Measurement Results in NVM")]
		LastMeasurementResultsCorruptNVM = 0x020,

		/// <summary>
		/// Block 9, the last block of four, ends at 0x24 = 36 = 4·9.
		/// </summary>
		[EnumMember]
		[Description("Save Entire Data Dictionary to NVM")]
		EntireDataDictionarySaveToNVM = 0x021,
		[EnumMember]
		[Description("Load Entire Data Dictionary from NVM")]
		EntireDataDictionaryLoadFromNVM = 0x022,
		[EnumMember]
		[Description("Erase Entire Data Dictionary from NVM")]
		EntireDataDictionaryEraseNVM = 0x023,
		[EnumMember]
		[Description("Corrupt Entire Data Dictionary in NVM")]
		EntireDataDictionaryCorruptNVM = 0x024,

		/// <summary>
		/// From 0x25 the four-step pattern stops; time and date each get a set member and a not-set
		/// member.
		/// </summary>
		[EnumMember]
		[Description("Force system time was set")]
		ForceSystemTimeWasSet = 0x025,
		[EnumMember]
		[Description("Force system time was not set")]
		ForceSystemTimeWasNotSet = 0x026,

		[EnumMember]
		[Description("Force system date was set")]
		ForceSystemDateWasSet = 0x027,
		[EnumMember]
		[Description("Force system date was not set")]
		ForceSystemDateWasNotSet = 0x028,
		/// <summary>
		/// 0x29 resets date and time together and sits between the date pair and the self-test
		/// pair.
		/// </summary>
		[EnumMember]
		[Description("Reset system date/time")]
		ResetSystemDateTime = 0x029,
		[EnumMember]
		[Description("Force self-test was never performed")]
		ForceSelfTestWasNeverPerformed = 0x02A,
		/// <summary>
		/// 0x2B = 43 is the highest code, so a new command added at the end would take 0x2C.
		/// </summary>
		[EnumMember]
		[Description("Force self-test is outdated")]
		ForceSelfTestIsOutdated = 0x02B
	}
}
