/*
 * An int-backed sensitivity setting: Low, Normal and High rise from 0 to 2, and Spot takes the
 * next value, 3.
 */
#region Using Directives
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
	/// <summary>
	///     Defines BP digital SPO2 module sensitivity enumeration
	/// </summary>
	public enum BloodPressureSensitivityType
	{
		[EnumMember]
		[Description("Low")]
		Low = 0,
		[EnumMember]
		[Description("Normal")]
		Normal = 1,
		[EnumMember]
		[Description("High")]
		High = 2,

		[EnumMember]
		[Description("Spot")]
		Spot = 3
	}
}
