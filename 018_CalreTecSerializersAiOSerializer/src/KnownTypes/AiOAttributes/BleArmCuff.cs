#region Using Directives
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
	/// <summary>
	///     Defines the BLE Arm cuff enumeration
	/// </summary>
	public enum BleArmCuff : ushort
	{
		/// <summary>
		/// Values run from largest cuff at 0 to smallest at 2.
		/// </summary>
		[EnumMember]
		LargeCuff = 0x0,
		[EnumMember]
		MediumCuff = 0x1,
		[EnumMember]
		SmallCuff = 0x2,
		/// <summary>
		/// Auto is 3, after the fixed sizes.
		/// </summary>
		[EnumMember]
		Auto = 3
	}
}
