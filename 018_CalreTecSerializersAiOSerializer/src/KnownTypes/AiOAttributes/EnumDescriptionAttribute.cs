/*
 * Puts a label, a classifier and an enabled flag on an enum field. All three are set once in the
 * constructor and read through get-only properties.
 */
using System;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    /// <summary>
    /// Label, classifier and availability flag of a request id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EnumDescriptionAttribute : Attribute
    {
        public string Description { get; }

        public AiOMessageClassifierType Classifier { get; }

        public bool IsEnabled { get; }

        public EnumDescriptionAttribute(string description, AiOMessageClassifierType classifier, bool isEnabled)
        {
            Description = description;
            Classifier = classifier;
            IsEnabled = isEnabled;
        }
    }
}
