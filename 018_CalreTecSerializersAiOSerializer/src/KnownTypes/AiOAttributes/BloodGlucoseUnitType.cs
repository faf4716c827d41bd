/*
 * Chooses the blood glucose unit in one byte. MG_dL is 0, so an unset value reads as MG_dL;
 * Description holds the label text.
 */
#region Using Directives
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
	/// <summary>
	///     Defines group of blood glucose units
	/// </summary>
	public enum BloodGlucoseUnitType : byte
	{
		[EnumMember]
		[Description("MG//dL")]
		MG_dL = 0x00,
		[EnumMember]
		[Description("MMol//L")]
		MMOL_L = 0x01
	}
}
