/*
 * An int-backed choice of how a device is tracked: by serial number or by hub port.
 * TrackBySerialNumber is 0, so it is the default.
 */
#region Using Directives
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
	/// <summary>
	///     Defines the DeviceTrackingMode enumeration
	/// </summary>
	public enum DeviceTrackingModeType
	{
		[EnumMember]
		[Description("Serial number")]
		TrackBySerialNumber = 0,

		[EnumMember]
		[Description("Hub:port number")]
		TrackByPortNumber = 1
	}
}
