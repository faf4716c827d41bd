/*
 * A two-state auto-light setting. On is 0, so default(AutoLightState) and any zero-initialised
 * field read as On.
 */
#region Using Directives
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
	/// <summary>
	///     Defines Auto-light state enumeration
	/// </summary>
	public enum AutoLightState
	{
		[EnumMember]
		[Description("On")]
		On = 0,
		[EnumMember]
		[Description("Off")]
		Off = 1
	}
}
