/*
 * Two helpers for the serializers. MessageFieldComparer orders reflected fields by the
 * ParameterIndex of their CommParameterAttribute, giving the wire order that Array.Sort produces.
 * EnumConverter writes and reads enum fields at the width of their underlying integer type, in the
 * platform's byte order via BitConverter, advancing the caller's index.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CalreTec.Serializers.AiOSerializer.Serializers
{
    using System.Reflection;

    /// <summary>
    /// Non-generic comparer, as taken by the Array.Sort overload the serializers call.
    /// </summary>
    public class MessageFieldComparer : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(object x, object y)
        {

            if (x == null || y == null)
                return x == y? 0: 1;

            var xfield = x as FieldInfo;

            var xcomParaAttribute = xfield?.GetCustomAttributes(typeof(KnownTypes.AiOAttributes.CommParameterAttribute), true);

            if (xcomParaAttribute == null || xcomParaAttribute.Length == 0)
                return 0;

            var yfield = y as FieldInfo;

            var ycomParaAttribute = yfield?.GetCustomAttributes(typeof(KnownTypes.AiOAttributes.CommParameterAttribute), true);

            if (ycomParaAttribute == null || ycomParaAttribute.Length == 0)
                return 0;

            var xindex = ((KnownTypes.AiOAttributes.CommParameterAttribute)xcomParaAttribute[0]).ParameterIndex;
            var yindex = ((KnownTypes.AiOAttributes.CommParameterAttribute)ycomParaAttribute[0]).ParameterIndex;
            // Example: indexes 2 and 5 give a negative result, so the field with index 2 is placed
            // first.
            return System.Collections.Comparer.Default.Compare(xindex, yindex);
        }
    }

    public static class EnumConverter
    {
        /// <summary>
        /// Type.GetTypeCode on an enum type returns the code of its underlying type, so the switch
        /// chooses the width.
        /// </summary>
        public static void InsertEnumToByteArray(FieldInfo field, object Object, ref byte[] target, ref int targetIndex)
        {
            if (field.FieldType.IsValueType == false)
            {
                // Non-value types are skipped without writing or moving the index.
                return;
            }

            byte[] inputBytes;
            var value = field.GetValue(Object);
            switch (Type.GetTypeCode(field.FieldType))
            {
                case TypeCode.Byte:
                    inputBytes = new byte[1];
                    inputBytes[0] = (byte)value;
                    break;
                case TypeCode.SByte:
                    // A value backed by sbyte is widened to short, so it occupies two bytes.
                    inputBytes = BitConverter.GetBytes((short)(sbyte)value);
                    break;
                case TypeCode.Int16:
                    inputBytes = BitConverter.GetBytes((Int16)value);
                    break;
                case TypeCode.UInt16:
                    inputBytes = BitConverter.GetBytes((UInt16)value);
                    break;
                case TypeCode.Int32:
                    inputBytes = BitConverter.GetBytes((Int32)value);
                    break;
                case TypeCode.UInt32:
                    inputBytes = BitConverter.GetBytes((UInt32)value);
                    break;
                default:
                    // Enums backed by long or ulong reach this branch.
                    throw new ArgumentException("Unsupported field type: " + field.FieldType);
            }

            // The target must already have room for these bytes from targetIndex on.
            Array.Copy(inputBytes, 0, target, targetIndex, inputBytes.Length);
            targetIndex += inputBytes.Length;
        }

        /// <summary>
        /// Reads the value at sourceIndex, turns it into the field's enum type with Enum.ToObject,
        /// stores it straight into the field, then advances by the width read.
        /// </summary>
        public static void ExtractEnumFromByteArray(FieldInfo field, object Object, byte[] source, ref int sourceIndex)
        {
            if (field.FieldType.IsValueType == false)
            {
                return;
            }

            switch (Type.GetTypeCode(field.FieldType))
            {
                case TypeCode.Byte:
                    field.SetValue(Object, (Enum.ToObject(field.FieldType, source[sourceIndex])));
                    sourceIndex += 1;
                    break;
                case TypeCode.SByte:
                    // A value backed by sbyte is read from a single byte.
                    field.SetValue(Object, (Enum.ToObject(field.FieldType, source[sourceIndex])));
                    sourceIndex += 1;
                    break;
                case TypeCode.Int16:
                    field.SetValue(Object, (Enum.ToObject(field.FieldType, BitConverter.ToInt16(source, sourceIndex))));
                    sourceIndex += 2;
                    break;
                case TypeCode.UInt16:
                    field.SetValue(Object, (Enum.ToObject(field.FieldType, BitConverter.ToUInt16(source, sourceIndex))));
                    sourceIndex += 2;
                    break;
                case TypeCode.Int32:
                    field.SetValue(Object, (Enum.ToObject(field.FieldType, BitConverter.ToInt32(source, sourceIndex))));
                    sourceIndex += 4;
                    break;
                case TypeCode.UInt32:
                    field.SetValue(Object, (Enum.ToObject(field.FieldType, BitConverter.ToUInt32(source, sourceIndex))));
                    sourceIndex += 4;
                    break;
                default:
                    throw new ArgumentException("Unsupported field type: " + field.FieldType);
            }
        }

    }
}
