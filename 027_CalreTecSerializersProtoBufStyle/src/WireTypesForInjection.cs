/*
 * Declares one IWireType export per wire type code. Each export carries ExportWireType metadata
 * that pairs a WireTypes value, cast to int, with a CLR type. WireTypeFactory reads this metadata
 * to group and compare exports by code. The private fields only back the properties, so an export
 * yields whatever instance its field holds. A static LastType value and an EmptyValue constant sit
 * beside the exports.
 */
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;
using System;
using System.Composition;
using CalreTec.Types.Attributes;

namespace CalreTec.Serializers.ProtoBufStyle
{
    [Serializable]
    internal class WireTypesForInjection : IWireType
    {
        /// <summary>
        /// Tagged with Nullable to match the Empty export, which pairs code 0 with
        /// typeof(Nullable).
        /// </summary>
        [TypeAttribute(typeof(Nullable))]
        private IWireType _empty;
        [TypeAttribute(typeof(object))]
        private IWireType _object;
        [TypeAttribute(typeof(DBNull))]
        private IWireType _dDbNull;
        [TypeAttribute(typeof(bool))]
        private IWireType _boolean;
        [TypeAttribute(typeof(char))]
        private IWireType _char;
        [TypeAttribute(typeof(sbyte))]
        private IWireType _sByte;
        [TypeAttribute(typeof(byte))]
        private IWireType _byte;
        [TypeAttribute(typeof(short))]
        private IWireType _int16;
        [TypeAttribute(typeof(ushort))]
        private IWireType _uint16;
        [TypeAttribute(typeof(int))]
        private IWireType _int32;
        [TypeAttribute(typeof(uint))]
        private IWireType _uint32;
        [TypeAttribute(typeof(long))]
        private IWireType _int64;
        [TypeAttribute(typeof(ulong))]
        private IWireType _uint64;
        [TypeAttribute(typeof(float))]
        private IWireType _single;
        [TypeAttribute(typeof(double))]
        private IWireType _double;
        [TypeAttribute(typeof(decimal))]
        private IWireType _decimal;
        [TypeAttribute(typeof(DateTime))]
        private IWireType _datetime;
        [TypeAttribute(typeof(string))]
        private IWireType _string;
        [TypeAttribute(typeof(Guid))]
        private IWireType _guid;
        [TypeAttribute(typeof(Array))]
        private IWireType _array;

        #region KnownWireTypes

        /// <summary>
        /// Code 0 is paired with the Nullable type instead of a value type.
        /// </summary>
        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.Empty, typeof(Nullable))]
        public IWireType Empty
        {
            get { return _empty; }
            set { _empty = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.Object, typeof(object))]
        public IWireType Object
        {
            get { return _object; }
            set { _object = value; }
        }

        /// <summary>
        /// Unlike the other exports, DBNull has a private setter, so code outside this class can
        /// read it but not set it.
        /// </summary>
        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.DBNull, typeof(DBNull))]
        public IWireType DBNull
        {
            get { return _dDbNull; }
            private set { _dDbNull = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.Boolean, typeof(bool))]
        public IWireType Boolean
        {
            get { return _boolean; }
            set { _boolean = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.Char, typeof(char))]
        public IWireType Char
        {
            get { return _char; }
            set { _char = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.SByte, typeof(sbyte))]
        public IWireType SByte
        {
            get { return _sByte; }
            set { _sByte = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.Byte, typeof(byte))]
        public IWireType Byte
        {
            get { return _byte; }
            set { _byte = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.Int16, typeof(short))]
        public IWireType Int16
        {
            get { return _int16; }
            set { _int16 = value; }
        }

        /// <summary>
        /// The metadata comes from the enum value, so the property name's casing (Uint16 against
        /// UInt16) has no effect on matching by code.
        /// </summary>
        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.UInt16, typeof(ushort))]
        public IWireType Uint16
        {
            get { return _uint16; }
            set { _uint16 = value; }
        }

        /// <summary>
        /// Every code must be unique across all loaded assemblies. If another export used code 9
        /// with a different type, WireTypeFactory.Refresh would throw WireTypeFactoryException.
        /// </summary>
        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.Int32, typeof(int))]
        public IWireType Int32
        {
            get { return _int32; }
            set { _int32 = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.UInt32, typeof(uint))]
        public IWireType Uint32
        {
            get { return _uint32; }
            set { _uint32 = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.Int64, typeof(long))]
        public IWireType Int64
        {
            get { return _int64; }
            set { _int64 = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.UInt64, typeof(ulong))]
        public IWireType Uint64
        {
            get { return _uint64; }
            set { _uint64 = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.Single, typeof(float))]
        public IWireType Single
        {
            get { return _single; }
            set { _single = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.Double, typeof(double))]
        public IWireType Double
        {
            get { return _double; }
            set { _double = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.Decimal, typeof(decimal))]
        public IWireType Decimal
        {
            get { return _decimal; }
            set { _decimal = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.DateTime, typeof(DateTime))]
        public IWireType Datetime
        {
            get { return _datetime; }
            set { _datetime = value; }
        }

        /// <summary>
        /// String uses code 18; no export here uses code 17.
        /// </summary>
        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.String, typeof(string))]
        public IWireType String
        {
            get { return _string; }
            set { _string = value; }
        }

        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.Guid, typeof(Guid))]
        public IWireType Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Array has code 20, the highest code exported here; WireTypes.LastType (21) has no
        /// matching export.
        /// </summary>
        [Export(typeof(IWireType)), ExportWireType((int)WireTypes.Array, typeof(Array))]
        public IWireType Array
        {
            get { return _array; }
            set { _array = value; }
        }

        #endregion KnownWireTypes

        /// <summary>
        /// Static, so one value is shared by every instance; it stays 0 until the LastType setter
        /// assigns it.
        /// </summary>
        [TypeAttribute(typeof(Nullable))]
        private static int _lastType;

        /// <summary>
        /// Compile-time constant equal to WireTypes.Empty, which is 0.
        /// </summary>
        public const int EmptyValue = (int)WireTypes.Empty;

        /// <summary>
        /// Public static accessor for _lastType. Because the class is internal, only code in this
        /// assembly can read or set it.
        /// </summary>
        public static int LastType
        {
            get { return _lastType; }
            set { _lastType = value; }
        }
    }
}
