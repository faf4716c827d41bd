using System;

namespace CalreTec.Validation.ComponentModel.DataAnnotations
{
    /// <summary>
    /// Marks a device option as a CFU type name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CfuTypeAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a device option as a CFU version, checked in ValidationGroup.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CfuVersionAttribute : Attribute
    {
        public ValidationGroup ValidationGroup { get; set; }
    }

    /// <summary>
    /// Marks a device option as a firmware type name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class FirmwareTypeAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a device option as a firmware version, checked in ValidationGroup.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class FirmwareVersionAttribute : Attribute
    {
        public ValidationGroup ValidationGroup { get; set; }
    }

    /// <summary>
    /// Marks a device option as a serial number.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SerialNumberAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a string option that holds TRUE or FALSE.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class BoolTypeAttribute : Attribute
    {
    }
}
