/*
 * Identifies an application in one byte. Values sit in hex blocks: 0x10–0x11, 0x20–0x23, 0x30,
 * 0x40–0x43, 0x50 and 0x60–0x62. A new member needs an unused value, because members sharing a
 * value convert to the same name.
 */
#region Using Directives
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
	/// <summary>
	///     Defines the CALRETEC_Application enumeration
	/// </summary>
	public enum CALRETEC_Application : byte
	{
		[EnumMember]
		[Description("None")]
		None = 0,

		[EnumMember]
		[Description("Programmer")]
		Programmer = 0x10,
		
		[Description("Device Firmware Upgrader")]
		DeviceFirmwareUpgrader = 0x11,

		/// <summary>
		/// The leading zero in 0x020 changes nothing: it equals 0x20, decimal 32, and the same
		/// holds for 0x021 and 0x022.
		/// </summary>
		[Description("Data Dictionary Reader")]
		DataDictionaryReader = 0x020,

		[Description("Data Dictionary Writer")]
		DataDictionaryWriter = 0x021,

		[Description("Data Dictionary Upgrader")]
		DataDictionaryUpgrader = 0x022,

		[Description("Data Dictionary Builder")]
		DataDictionaryBuilder = 0x23,

		[Description("TensorTip Viewer")]
		TensorTipViewer = 0x30,

		[Description("CALRETEC USB Service")]
		CALRETEC_USB_Service = 0x40,

		[Description("CALRETEC USB Listener Service")]
		CALRETEC_USB_Listener_Service = 0x41,

		[Description("CALRETEC USB Manager Service")]
		CALRETEC_USB_Manager_Service = 0x42,

		[Description("CALRETEC Medical Data Collector Client")]
		CALRETECMedicalDataCollectorClient = 0x43,

		[Description("CALRETEC Medical Data Collector Service")]
		CALRETECMedicalDataCollectorService = 0x50,

		[Description("Tensor Tip Application Launcher")]
		TensorTipApplicationLauncher = 0x60,

		[Description("Firmware Packer")]
		FirmwarePacker = 0x61,

		[Description("License Manager")]
		LicenseManager = 0x62,

		/// <summary>
		/// 0xFF is byte.MaxValue, so no larger member can follow it in this byte-backed type.
		/// </summary>
		[Description("Any CALRETEC Application Launcher")]
		AnyApplication = 0xFF
	}
}
