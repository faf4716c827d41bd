/*
 * Id and display name for a DeviceModelType member; AttributeUsage limits it to fields, which is
 * what enum members are.
 */
using System;

namespace CalreTec.Platforms
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CalreTecDeviceModelAttribute : Attribute
    {
        public ushort Id { get; }
        public string DisplayName { get; }

        public CalreTecDeviceModelAttribute(ushort id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }
    }
}
