/*
 * Attributes that tell an editor how to show a message member. The abstract base holds the label
 * and the editor kind. Each sealed subclass passes its own fixed PropertyVisualizerType to the
 * base constructor, so the kind always matches the subclass. The base's AttributeUsage applies to
 * the subclasses as well, because AttributeUsage is itself inherited.
 */
using System;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    /// <summary>
    /// How a message member is shown for editing: its label and the kind of editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public abstract class VisualizeAttribute : Attribute
    {
        public string Name { get; }

        public PropertyVisualizerType VisualizerType { get; }

        protected VisualizeAttribute(string name, PropertyVisualizerType visualizerType)
        {
            Name = name;
            VisualizerType = visualizerType;
        }
    }

    public sealed class VisualizeAttributeRangeAttribute : VisualizeAttribute
    {
        public double Minimum { get; }
        public double Maximum { get; }
        public double Step { get; }
        public double DisplayMinimum { get; }
        public double DisplayMaximum { get; }

        /// <summary>
        /// Unlike the other subclasses, this one takes the label last. The five numbers are stored
        /// exactly as given, with no check that the minimum is below the maximum.
        /// </summary>
        public VisualizeAttributeRangeAttribute(double minimum, double maximum, double step, double displayMinimum, double displayMaximum, string name)
            : base(name, PropertyVisualizerType.Range)
        {
            Minimum = minimum;
            Maximum = maximum;
            Step = step;
            DisplayMinimum = displayMinimum;
            DisplayMaximum = displayMaximum;
        }
    }

    public sealed class VisualizeAttributeEnumAttribute : VisualizeAttribute
    {
        public Type EnumType { get; }
        public int Offset { get; }

        /// <summary>
        /// Offset defaults to 0 and is stored next to the enum type without any check.
        /// </summary>
        public VisualizeAttributeEnumAttribute(string name, Type enumType, int offset = 0) : base(name, PropertyVisualizerType.Enum)
        {
            EnumType = enumType;
            Offset = offset;
        }
    }

    /// <summary>
    /// The String and DateTime editors need only a label, so they add nothing beyond the base.
    /// </summary>
    public sealed class VisualizeAttributeStringAttribute : VisualizeAttribute
    {
        public VisualizeAttributeStringAttribute(string name) : base(name, PropertyVisualizerType.String)
        {
        }
    }

    public sealed class VisualizeAttributeDateTimeAttribute : VisualizeAttribute
    {
        public VisualizeAttributeDateTimeAttribute(string name) : base(name, PropertyVisualizerType.DateTime)
        {
        }
    }
}
