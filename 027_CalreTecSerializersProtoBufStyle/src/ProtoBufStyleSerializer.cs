/*
 * Turns values into self-describing bytes and back. Serialize hands the root to Write, which
 * recurses through arrays and ProtoBufStyleElement members. Deserialize hands the bytes to Read,
 * which recurses the same way, guided by the codes it meets and the types of the members it fills.
 * Both directions map types and codes through CodeOf and TypeOf over one WireTypeFactory, so a
 * catalog added with AddCatalog must be in place before its types are written or read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using CalreTec.Serialization;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;

namespace CalreTec.Serializers.ProtoBufStyle
{
    /// <summary>
    /// Writes every value as its varint wire type code followed by its payload. Numbers are fixed width,
    /// little endian; strings, arrays and objects carry a varint length. An object's body is a list of
    /// (varint element index, value) pairs, one per ProtoBufStyleElement member.
    /// </summary>
    public class ProtoBufStyleSerializer : ISerializable
    {
        /// <summary>
        /// Seeded with this assembly, so the serializer's own known types have codes before any
        /// catalog is added.
        /// </summary>
        private readonly WireTypeFactory _factory = new WireTypeFactory(typeof(ProtoBufStyleSerializer).Assembly);

        public void AddCatalog(Assembly assembly)
        {
            _factory.AddCatalog(assembly);
        }

        public byte[] Serialize(object Object)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                Write(writer, Object);
                writer.Flush();
                return stream.ToArray();
            }
        }

        public object Deserialize(byte[] byteArray)
        {
            return Deserialize(byteArray, 0);
        }

        /// <summary>
        /// Reads one value from offset on; bytes after it are ignored.
        /// </summary>
        public object Deserialize(byte[] byteArray, int offset)
        {
            // Reads from offset to the end of the array. The root's declared type is object, so a
            // root value comes back as its own type only if it carries a code of its own.
            using (var reader = new BinaryReader(new MemoryStream(byteArray, offset, byteArray.Length - offset)))
                return Read(reader, typeof(object));
        }

        public bool IsSupportedObject(object Object)
        {
            // True for arrays, ExportWireType types and factory types, that is, any type that does
            // not fall back to the Object code; null gives false.
            return Object != null && CodeOf(Object.GetType()) != (int)WireTypes.Object;
        }

        public int GetObjectSize(ushort messageId)
        {
            // Measures a default instance, made with a non-public constructor if needed; strings
            // or arrays filled in later make real messages longer, and an id with no code throws
            // NotSupportedException.
            return Serialize(Activator.CreateInstance(TypeOf(messageId), true)).Length;
        }

        /// <summary>
        /// Precedence is array, then an ExportWireType attribute on the type itself (inherited ones
        /// are not looked at), then the factory, then Object.
        /// </summary>
        private int CodeOf(Type type)
        {
            if (type.IsArray) return (int)WireTypes.Array;
            var export = type.GetCustomAttribute<ExportWireTypeAttribute>(false);
            if (export != null) return export.WireTypeCode;
            var known = _factory.Types.FirstOrDefault(x => x.T == type);
            return known?.WireTypeCode ?? (int)WireTypes.Object;
        }

        private Type TypeOf(int code)
        {
            var known = _factory.Types.FirstOrDefault(x => x.WireTypeCode == code);
            if (known == null) throw new NotSupportedException("Not supported WireType: " + code);
            return known.T;
        }

        private void Write(BinaryWriter writer, object value)
        {
            // An enum is written as its underlying number, for example an enum based on byte with
            // value 3 becomes the Byte code and one byte 3; Read turns it back into an enum only
            // where the declared type is an enum.
            if (value is Enum) value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            var code = value == null ? (int)WireTypes.Empty : CodeOf(value.GetType());
            // Seven bits per byte, low bits first, with the high bit set while more bytes follow:
            // code 300 is written as 0xAC 0x02.
            writer.Write7BitEncodedInt(code);
            switch ((WireTypes)code)
            {
                case WireTypes.Empty:
                case WireTypes.DBNull: break;
                case WireTypes.Boolean: writer.Write((bool)value); break;
                case WireTypes.Char: writer.Write((ushort)(char)value); break;
                case WireTypes.SByte: writer.Write((sbyte)value); break;
                case WireTypes.Byte: writer.Write((byte)value); break;
                case WireTypes.Int16: writer.Write((short)value); break;
                case WireTypes.UInt16: writer.Write((ushort)value); break;
                case WireTypes.Int32: writer.Write((int)value); break;
                case WireTypes.UInt32: writer.Write((uint)value); break;
                case WireTypes.Int64: writer.Write((long)value); break;
                case WireTypes.UInt64: writer.Write((ulong)value); break;
                case WireTypes.Single: writer.Write((float)value); break;
                case WireTypes.Double: writer.Write((double)value); break;
                case WireTypes.Decimal: writer.Write((decimal)value); break;
                // ToBinary keeps the DateTime's Kind along with its ticks.
                case WireTypes.DateTime: writer.Write(((DateTime)value).ToBinary()); break;
                // Length-prefixed UTF-8, so "é" is written as length 2 followed by two bytes.
                case WireTypes.String: WriteBytes(writer, Encoding.UTF8.GetBytes((string)value)); break;
                case WireTypes.Guid: writer.Write(((Guid)value).ToByteArray()); break;
                case WireTypes.Array:
                    // A byte array is written as one length and its raw bytes, not as items that
                    // each carry a code.
                    if (value is byte[] bytes)
                    {
                        WriteBytes(writer, bytes);
                        break;
                    }
                    var array = (Array)value;
                    // The count comes first, and each item carries its own code, so the items of
                    // an object[] may differ in type.
                    writer.Write7BitEncodedInt(array.Length);
                    foreach (var item in array) Write(writer, item);
                    break;
                default:
                    // The body is built in its own stream so that its length can be written before
                    // it.
                    using (var body = new MemoryStream())
                    using (var bodyWriter = new BinaryWriter(body))
                    {
                        foreach (var element in Elements(value.GetType()))
                        {
                            bodyWriter.Write7BitEncodedInt(element.Key);
                            Write(bodyWriter, element.Value is FieldInfo f ? f.GetValue(value) : ((PropertyInfo)element.Value).GetValue(value));
                        }
                        bodyWriter.Flush();
                        WriteBytes(writer, body.ToArray());
                    }
                    break;
            }
        }

        /// <summary>
        /// The code read decides the type; Object and Array codes take it from the declared type.
        /// </summary>
        private object Read(BinaryReader reader, Type declared)
        {
            // The code tells how to read the rest; Empty returns null straight away, before the
            // enum conversion at the end.
            var code = reader.Read7BitEncodedInt();
            object value;
            switch ((WireTypes)code)
            {
                case WireTypes.Empty: return null;
                case WireTypes.DBNull: value = System.DBNull.Value; break;
                case WireTypes.Boolean: value = reader.ReadBoolean(); break;
                case WireTypes.Char: value = (char)reader.ReadUInt16(); break;
                case WireTypes.SByte: value = reader.ReadSByte(); break;
                case WireTypes.Byte: value = reader.ReadByte(); break;
                case WireTypes.Int16: value = reader.ReadInt16(); break;
                case WireTypes.UInt16: value = reader.ReadUInt16(); break;
                case WireTypes.Int32: value = reader.ReadInt32(); break;
                case WireTypes.UInt32: value = reader.ReadUInt32(); break;
                case WireTypes.Int64: value = reader.ReadInt64(); break;
                case WireTypes.UInt64: value = reader.ReadUInt64(); break;
                case WireTypes.Single: value = reader.ReadSingle(); break;
                case WireTypes.Double: value = reader.ReadDouble(); break;
                case WireTypes.Decimal: value = reader.ReadDecimal(); break;
                case WireTypes.DateTime: value = System.DateTime.FromBinary(reader.ReadInt64()); break;
                case WireTypes.String: value = Encoding.UTF8.GetString(ReadBytes(reader)); break;
                // At the end of the stream ReadBytes may give fewer than 16 bytes, and then the
                // Guid constructor throws.
                case WireTypes.Guid: value = new Guid(reader.ReadBytes(16)); break;
                case WireTypes.Array:
                    // The element type comes from the declared array type; where only object is
                    // declared, an object[] is built.
                    var elementType = declared.IsArray ? declared.GetElementType() : typeof(object);
                    if (elementType == typeof(byte)) return ReadBytes(reader);
                    var array = Array.CreateInstance(elementType, reader.Read7BitEncodedInt());
                    for (var i = 0; i < array.Length; i++) array.SetValue(Read(reader, elementType), i);
                    return array;
                default:
                    // The whole body is taken first, so stopping early inside it still leaves the
                    // outer reader at the next value.
                    var body = ReadBytes(reader);
                    // The Object code builds the declared type, while an exported or factory code
                    // builds the type it names; that type can be one derived from the declared
                    // type.
                    var type = code == (int)WireTypes.Object ? declared : TypeOf(code);
                    value = Activator.CreateInstance(type, true);
                    // Element indexes must be unique across the type and its bases, because
                    // ToDictionary throws on a repeated index.
                    var elements = Elements(type).ToDictionary(p => p.Key, p => p.Value);
                    using (var bodyReader = new BinaryReader(new MemoryStream(body)))
                    {
                        while (bodyReader.BaseStream.Position < body.Length)
                        {
                            // An element this side does not know ends the read of the body.
                            if (!elements.TryGetValue(bodyReader.Read7BitEncodedInt(), out var member)) break;
                            // Each member is read with its own declared type, so its arrays and
                            // enums come back typed.
                            if (member is FieldInfo f) f.SetValue(value, Read(bodyReader, f.FieldType));
                            else ((PropertyInfo)member).SetValue(value, Read(bodyReader, ((PropertyInfo)member).PropertyType));
                        }
                    }
                    return value;
            }
            // For example, an Int32 of 5 read into a member declared as an enum becomes that
            // enum's value 5.
            return declared.IsEnum ? Enum.ToObject(declared, value) : value;
        }

        private static void WriteBytes(BinaryWriter writer, byte[] bytes)
        {
            writer.Write7BitEncodedInt(bytes.Length);
            writer.Write(bytes);
        }

        private static byte[] ReadBytes(BinaryReader reader)
        {
            var length = reader.Read7BitEncodedInt();
            var bytes = reader.ReadBytes(length);
            // ReadBytes returns short at the end of the stream without throwing, so this check
            // turns a cut payload into an EndOfStreamException.
            if (bytes.Length != length) throw new EndOfStreamException();
            return bytes;
        }

        /// <summary>
        /// The ProtoBufStyleElement fields and properties of the type and its bases, by index.
        /// </summary>
        private static IEnumerable<KeyValuePair<int, MemberInfo>> Elements(Type type)
        {
            // DeclaredOnly together with the walk up BaseType lists each member once at its
            // declaring type and picks up private members of the bases.
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            var elements = new List<KeyValuePair<int, MemberInfo>>();
            for (var t = type; t != null; t = t.BaseType)
                foreach (var member in t.GetFields(flags).Cast<MemberInfo>().Concat(t.GetProperties(flags)))
                {
                    var attribute = member.GetCustomAttribute<ProtoBufStyleElementAttribute>();
                    if (attribute != null) elements.Add(new KeyValuePair<int, MemberInfo>(attribute.Index, member));
                }
            // OrderBy is stable, so writing follows ascending index, and equal indexes keep the
            // order of the type first, then its bases.
            return elements.OrderBy(p => p.Key);
        }
    }
}
