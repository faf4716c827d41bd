/*
 * Date display order in one byte. The DataContract namespace is part of the serialized contract
 * name, so changing it breaks exchange with peers that expect the current one.
 */
#region Using Directives
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
	/// <summary>
	///     Defines the DateFormatType enumeration
	/// </summary>
	[DataContract(Namespace = "http://www.vendor.example/Manager/2012/05")]
	public enum DateFormatType : byte
	{
		[EnumMember]
		[Description("DD-MM-YY")]
		DD_MM_YY = 0,

		[EnumMember]
		[Description("MM-DD-YY")]
		MM_DD_YY = 1
	}
}
