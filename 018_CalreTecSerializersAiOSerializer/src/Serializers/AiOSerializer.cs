/*
 * Converts AiO message objects to device byte arrays and back by reflection. Serialize writes a
 * header, then every field carrying CommParameterAttribute in ParameterIndex order, and hands
 * arrays, enums, strings, plain value types and nested classes to the helper methods below, which
 * all advance one shared index. Deserialize reads the message id at offset 0, creates the
 * registered type, and walks the same sorted fields from StartIndex on. On both sides, nested
 * classes are walked through their public fields in reflection order. No separators are written,
 * so field widths and string slots must agree on both sides for the bytes to line up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using CalreTec.Serialization;
using CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory;
using CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory.Factory;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages;

namespace CalreTec.Serializers.AiOSerializer.Serializers
{
    public class AiOSerializer : ISerializable, ICatalogAddable
    {
        /// <summary>
        /// Static, so one lock is shared by every serializer instance; here it is taken for reading
        /// around the message-type lookup.
        /// </summary>
        private static readonly ReaderWriterLockSlim Locker = new ReaderWriterLockSlim();

        /// <summary>
        /// Registry of accepted message types; its Types entries pair a numeric type code with a
        /// .NET type, used to vet objects in IsSupportedObject and to pick the type to create in
        /// Deserialize.
        /// </summary>
        public readonly IAiOMessageTypes AiOMessageTypes;

        /// <summary>
        /// Header length in bytes: 3 here (id plus type byte), 2 in BleSerializer. Serialize starts
        /// writing fields at this offset, Deserialize starts reading there and returns null for
        /// shorter input.
        /// </summary>
        protected int StartIndex;
        /// <summary>
        /// Dotted version string; the dots are stripped and the rest is parsed as a number, so
        /// "1.2.3" becomes 123, which is passed to GetSize and stored in DD_Version.
        /// </summary>
        protected string DataDictVer;

        public string DataDictionaryVersion => DataDictVer;
        internal AiOSerializer(IAiOMessageTypes aiOMessageTypes)
        {
            this.AiOMessageTypes = aiOMessageTypes;
            // The types object must also implement IDataDictionaryFactoryId, or this cast throws
            // InvalidCastException.
            DataDictVer = ((IDataDictionaryFactoryId)aiOMessageTypes).DataDictionaryVersion;
            StartIndex = 3;
        }

        public void AddCatalog(Assembly assembly)
        {
            AiOMessageTypes.AddCatalog(assembly);
        }

        /// <summary>
        /// Produces header plus field bytes for one message; the buffer is sized from the message's
        /// own GetSize for the current version.
        /// </summary>
        public byte[] Serialize(object Object)
        {
            // Rejects anything that is not an AiOMessage or whose message id has no entry in the
            // registry.
            if (!IsSupportedObject(Object))
                throw new NotSupportedException(
                    "Must be of AiOMessage type and Supported by the Data Base.");

            var aiOSerializerMessageAttribute = GetRequestMessageAttributes(Object);
            if (aiOSerializerMessageAttribute == null)
                return null;

            // Stays 0 when no version is set, and that 0 is what GetSize receives.
            var deviceDataDicVersion = (uint)0;
            var aiOMessage = (AiOMessage) Object;

            if (DataDictionaryVersion != string.Empty & DataDictionaryVersion != null)
                deviceDataDicVersion = Convert.ToUInt32(DataDictionaryVersion.Replace(".", ""));

            var typeInfo = aiOMessage.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            // Body size only, without the header; CalculateByteArray adds StartIndex to it.
            var messageSize = aiOMessage.GetSize(deviceDataDicVersion);
            // Allocates the buffer, writes the header and returns through index the offset of the
            // first field byte.
            var byteArray = CalculateByteArray(aiOMessage, aiOSerializerMessageAttribute, messageSize, out var index);
            typeInfo = RemoveHiddenFields(typeInfo);
            // GetFields returns no fixed order, so sorting by ParameterIndex fixes the wire
            // layout; Deserialize sorts the same way to read fields back in the same sequence.
            Array.Sort(typeInfo, new MessageFieldComparer());
            foreach (var reflectedField in typeInfo)
            {
                var attr = reflectedField.GetCustomAttributes(typeof(CommParameterAttribute), true);
                if (attr.Length == 0)
                {
                    continue;
                }

                //if it is an array handle it
                if (reflectedField.FieldType.IsArray)
                {
                    HandleArrayToDevice(ref byteArray, ref index, aiOMessage, deviceDataDicVersion, reflectedField, reflectedField.GetValue(aiOMessage) as Array);
                }
                else if (reflectedField.FieldType.IsEnum)  //if its enum
                {
                    EnumConverter.InsertEnumToByteArray(reflectedField, aiOMessage, ref byteArray, ref index);
                }
                else if (reflectedField.FieldType == typeof(String)) //if its string
                {
                    HandleStringToDevice(ref byteArray, ref index, aiOMessage, reflectedField);
                }
                else if (reflectedField.FieldType.IsValueType) //if its primitive
                {
                    HandleValueToDevice(ref byteArray, ref index, reflectedField.GetValue(aiOMessage));
                }
                else if (reflectedField.FieldType.IsClass) //case is class
                {
                    HadleClassToDevice(ref byteArray, ref index, aiOMessage, deviceDataDicVersion, reflectedField.GetValue(aiOMessage));
                }
            }

            // GetSize may reserve more than was written. Example: GetSize 20 gives a 23-byte
            // buffer; if the fields wrote 14 bytes, index is 17 and the buffer is cut to 17. The
            // array is never grown here.
            if (index < byteArray.Length)
                Array.Resize(ref byteArray, index);

            return byteArray;
        }

        /// <summary>
        /// Reverses Serialize: the message id picks the type, then the fields are read in the same
        /// sorted order the writer used.
        /// </summary>
        public object Deserialize(byte[] byteArray)
        {
            // Input shorter than the header returns null rather than throwing.
            if (byteArray == null || byteArray.Length < this.StartIndex)
            {
                return null;
            }

            // The first two bytes are the message id in the platform's byte order, matching how
            // CalculateByteArray wrote them with BitConverter.
            var id = (AiOMessageIDType)BitConverter.ToUInt16(byteArray, 0);

            // Creates the registered type with its parameterless constructor; fixed-size arrays
            // must already be allocated by it, since HandleArrayFromDevice throws otherwise.
            object returnedObject = Activator.CreateInstance(GetTypeAccordingToAiOMessageID(id));
            //cast from object to AiOMessage type.
            var aiOMessageInstance = (AiOMessage)returnedObject;
            if (aiOMessageInstance == null)
                throw new ArgumentException("The supplied argument object is not of the type AiOMessage.");

            // Update the version of the message
            if (!String.IsNullOrEmpty(DataDictionaryVersion))
            {
                // Stored on the instance so the message carries the version it was read with; it
                // also appears in the error text below.
                aiOMessageInstance.DD_Version = Convert.ToUInt32(DataDictionaryVersion.Replace(".", ""));
            }

            var typeInfo = aiOMessageInstance.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            typeInfo = RemoveHiddenFields(typeInfo);
            Array.Sort(typeInfo, new MessageFieldComparer());
            var dataDicVer = (uint)0;

            // Like the check above, this one skips a null or empty version.
            if (!String.IsNullOrEmpty(DataDictionaryVersion))
            {
                dataDicVer = Convert.ToUInt32(DataDictionaryVersion.Replace(".", ""));
            }
            try
            {
                // Every helper advances index past what it consumed, so fields are read back to
                // back.
                var index = StartIndex;

                for (var i = 0; i < typeInfo.Length; i++)
                {
                    var attr = typeInfo[i].GetCustomAttributes(typeof(CommParameterAttribute), true);
                    if (attr.Length == 0)
                    {
                        continue;
                    }

                    var reflectedField = typeInfo[i];
                    var fieldValue = reflectedField.GetValue(aiOMessageInstance);

                    //if it is an array handle it
                    if (reflectedField.FieldType.IsArray)
                    {
                        var arrayValue = fieldValue as Array;

                        //We might get a null since we don't know the array size yet.
                        HandleArrayFromDevice(byteArray, ref index, aiOMessageInstance, dataDicVer, reflectedField, ref arrayValue);
                        // SetValue is needed because HandleArrayFromDevice may replace the array
                        // with a new one sized from another field.
                        reflectedField.SetValue(aiOMessageInstance, arrayValue);
                    }

                    else if (reflectedField.FieldType.IsEnum)  //if its enum
                    {
                        // EnumConverter stores the enum straight into the message, so no SetValue
                        // follows.
                        HandleEnumFromDevice(byteArray, ref index, aiOMessageInstance, reflectedField);
                    }
                    else if (reflectedField.FieldType == typeof(String)) //if its string
                    {
                        HandleStringFromDevice(byteArray, ref index, aiOMessageInstance, reflectedField);
                    }
                    else if (reflectedField.FieldType.IsValueType) //if its primitive
                    {
                        // value is a boxed copy of the field; HandleValueFromDevice overwrites
                        // that box's bytes in place, and SetValue then stores the box back.
                        // Without SetValue the field would keep its default.
                        var value = reflectedField.GetValue(aiOMessageInstance);
                        HandleValueFromDevice(byteArray, ref index, value);
                        reflectedField.SetValue(aiOMessageInstance, value);
                    }
                    else if (reflectedField.FieldType.IsClass) //case is class
                    {
                        var inputClassValue = reflectedField.GetValue(aiOMessageInstance);
                        // HandleClassFromDevice builds a fresh instance and returns it through the
                        // ref argument; the current field value is not used.
                        HandleClassFromDevice(byteArray, ref index, aiOMessageInstance, dataDicVer, ref inputClassValue, reflectedField.FieldType);
                        reflectedField.SetValue(aiOMessageInstance, inputClassValue);
                    }
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                // The array-size check in HandleArrayFromDevice throws this exception type; it is
                // rethrown here with the message id and version attached.
                throw new ApplicationException($"Deserialize of AiO Message {id} has failed. The message DD version is {aiOMessageInstance.DD_Version}", e);
            }
            return aiOMessageInstance;
        }

        /// <summary>
        /// Drops the first offset bytes and deserializes the rest, so byte 0 of the copy must be
        /// the message id. Example: offset 4 on a 20-byte buffer passes a 16-byte copy.
        /// </summary>
        public virtual object Deserialize(byte[] byteArray, int offset)
        {
            if (byteArray == null)
            {
                throw new ArgumentNullException("byteArray Cannot Be Null.");
            }

            int length = byteArray.Length - offset;
            var byteArrayToConvert = new Byte[length];
            //Copy message from source byte array offset index by length to dist byte array.
            System.Buffer.BlockCopy(byteArray, offset, byteArrayToConvert, 0, length);
            return Deserialize(byteArrayToConvert);
        }

        public bool IsSupportedObject(Object Object)
        {
            //Business Logic: Must of "AiOMessage" type
            if (Object is AiOMessage == false) return false;

            var aiOSerializerMessageAttribute = GetRequestMessageAttributes(Object);

            // Object type must be supported by the database.
            var types = AiOMessageTypes.Types.Select(x => x.AiOMessageTypeCode).ToList();

            // Supported means the MessageID of the object's AiOSerializerMessageAttribute, cast to
            // ushort, equals an AiOMessageTypeCode in the registry.
            return types.Contains((ushort)aiOSerializerMessageAttribute.MessageID);
        }

        #region Calculate Byte Array size
        /// <summary>
        /// Calculates the size of the message we want to sent to the device.
        /// </summary>
        /// <returns>message size</returns>
        public int GetObjectSize(UInt16 messageId)
        {
            // The size depends on the version, so it is required; the result is the body only,
            // without the StartIndex header bytes.
            if (String.IsNullOrEmpty(DataDictionaryVersion))
            {
                throw new Exception("Cannot calculate message size. Data Dictionary version was Not provided.");
            }

            var dataDictionaryVersion = Convert.ToUInt32(DataDictionaryVersion.Replace(".", ""));
            var type = GetTypeAccordingToAiOMessageID((AiOMessageIDType)messageId);
            if (type == null)
            {
                throw new Exception($"Message Id: 0x{messageId:X} Is Not Supported.");
            }

            // A throwaway instance is created only to ask for its size.
            var massage = (AiOMessage)Activator.CreateInstance(type);
            return massage.GetSize(dataDictionaryVersion);
        }

        protected virtual byte[] CalculateByteArray(AiOMessage aiOMessage, AiOSerializerMessageAttribute aiOSerializerMessageAttribute, int messageSize, out int startIndex)
        {
            // Example: body size 10 gives a 13-byte buffer, with the id at bytes 0-1, the type at
            // byte 2 and fields from byte 3.
            messageSize += StartIndex;
            var byteArray = new byte[messageSize];
            Array.Copy(BitConverter.GetBytes((UInt16)aiOSerializerMessageAttribute.MessageID), byteArray, 2); //2 bytes for message id, 1 for message type 
            byteArray[2] = (byte)aiOSerializerMessageAttribute.MessageType;
            startIndex = StartIndex;

            return byteArray;
        }
        #endregion
        #region Serialize
        /// <summary>
        /// Returns the message type registered for the given AiO message id.
        /// </summary>
        protected Type GetTypeAccordingToAiOMessageID(AiOMessageIDType id)
        {
            try
            {
                Locker.EnterReadLock();
                // Returns null for an id that is not registered; any exception raised by the
                // lookup becomes NotSupportedException.
                var info = AiOMessageTypes.Types.FirstOrDefault(x => x.AiOMessageTypeCode == (UInt16)id);
                return info?.T;
            }

            catch (Exception)
            {
                throw new NotSupportedException("Not supported WireType: " + id);
            }

            finally
            {
                // EnterReadLock can throw before taking the lock, so the lock is exited only when
                // it is held.
                if (Locker.IsReadLockHeld)
                    Locker.ExitReadLock();
            }
        }

        protected AiOSerializerMessageAttribute GetRequestMessageAttributes(object Object)
        {
            if (Object != null)
            {
                var listAttributes = Object.GetType().GetCustomAttributes(true);
                foreach (var attribute in listAttributes)
                {
                    // Exact type comparison: a subclass of AiOSerializerMessageAttribute is not
                    // matched. Null input or no match gives null.
                    if (attribute.GetType() == typeof(AiOSerializerMessageAttribute))
                    {
                        // AiOMessageId and WireType are the same
                        return attribute as AiOSerializerMessageAttribute;
                    }
                }
            }

            return null;
        }

        protected void HadleClassToDevice(ref Byte[] byteArray, ref int index, AiOMessage message, uint dataDicVer, object classField)
        {
            // A null nested object writes nothing and leaves index unchanged.
            if (classField == null)
                return;

            // Public instance fields only, in reflection order, neither filtered by
            // CommParameterAttribute nor sorted; HandleClassFromDevice walks the same list, so
            // both sides use the same order.
            var fieldsInfo = classField.GetType().GetFields();

            foreach (var reflectedField in fieldsInfo)
            {
                //if it is an array handle it
                if (reflectedField.FieldType.IsArray)
                {
                    HandleArrayToDevice(ref byteArray, ref index, message, dataDicVer, reflectedField, reflectedField.GetValue(classField) as Array);
                }
                else if (reflectedField.FieldType.IsClass && reflectedField.FieldType != typeof(string)) //case is class
                {
                    HadleClassToDevice(ref byteArray, ref index, message, dataDicVer, reflectedField.GetValue(classField));
                }
                else if (reflectedField.FieldType.IsEnum)  //if its enum
                {
                    HandleEnumToDevice(ref byteArray, ref index, classField, reflectedField);
                }
                else if (reflectedField.FieldType.IsValueType) //if its primitive
                {
                    HandleValueToDevice(ref byteArray, ref index, reflectedField.GetValue(classField));
                }
                else if (reflectedField.FieldType == typeof(string)) //if its string
                {
                    HandleStringToDevice(ref byteArray, ref index, classField, reflectedField);
                }
            }
        }

        /// <summary>
        /// Writes a string as fixed-width UTF-16 units. Without ArraySizeFieldAttribute nothing is
        /// written and index stays put.
        /// </summary>
        protected void HandleStringToDevice(ref Byte[] byteArray, ref int index, object objectContainingString, FieldInfo reflectedField)
        {
            var fieldValue = reflectedField.GetValue(objectContainingString);
            var remainingLength = 0;
            var attributes = reflectedField.GetCustomAttributes(typeof(ArraySizeFieldAttribute), true);

            if (attributes.Length != 0)
            {
                var maxLengthFieldName = ((ArraySizeFieldAttribute)attributes[0]).ArraySizeField;
                var maxLength = ((ArraySizeFieldAttribute)attributes[0]).MaxLength;
                int stringLength;

                // With a size field, the chars written are the smaller of MaxLength and that
                // field, and the rest of the MaxLength slot is skipped. Example: MaxLength 10,
                // size field 4: four chars (8 bytes) are written, then |10-4|*2 = 12 bytes are
                // skipped, 20 bytes in all.
                if (maxLengthFieldName.Length > 0)
                {
                    var tempMaxLengthField = objectContainingString.GetType().GetField(maxLengthFieldName);
                    var tempMaxLength = tempMaxLengthField.GetValue(objectContainingString);

                    if (maxLength >= 0)
                    {
                        stringLength = Math.Min(maxLength, Convert.ToInt32(tempMaxLength));
                        remainingLength = Math.Abs(maxLength - Convert.ToInt32(tempMaxLength));
                        remainingLength *= 2;
                    }
                    else
                        stringLength = Convert.ToInt32(tempMaxLength);
                }
                else if (maxLength >= 0)
                    stringLength = maxLength;
                else
                    throw new ArgumentException("The string length was not defined.");

                var stringValue = (string)fieldValue ?? string.Empty;
                for (var stringIndex = 0; stringIndex < stringLength; stringIndex++)
                {
                    // Each char is written as two bytes. A string shorter than stringLength is
                    // padded with NUL chars.
                    var valueArray = BitConverter.GetBytes((UInt16)(stringIndex < stringValue.Length ? stringValue[stringIndex] : '\0'));
                    byteArray[index] = valueArray[0];
                    byteArray[index + 1] = valueArray[1];
                    index += 2;
                }

                // Skipped bytes keep whatever the buffer holds there, which is zero in a freshly
                // allocated array.
                index += remainingLength;
            }
        }

        protected void HandleEnumToDevice(ref Byte[] byteArray, ref int index, object objectContainingEnum, FieldInfo reflectedField)
        {
            EnumConverter.InsertEnumToByteArray(reflectedField, objectContainingEnum, ref byteArray, ref index);
        }

        protected void HandleArrayToDevice(ref Byte[] byteArray, ref int index, AiOMessage message, uint dataDicVer, FieldInfo reflectedField,
                                         Array arrayFieldValue)
        {
            var objectsType = reflectedField.FieldType.GetElementType();

            // A null array writes nothing.
            if (arrayFieldValue != null)
            {
                for (var i = 0; i < arrayFieldValue.Length; i++)
                {
                    if (objectsType.IsClass)
                    {
                        HadleClassToDevice(ref byteArray, ref index, message, dataDicVer, arrayFieldValue.GetValue(i));
                    }
                    else if (objectsType.IsEnum)
                    {
                        // Enum elements are converted to their underlying integer type before
                        // marshalling, so each takes that type's width.
                        HandleValueToDevice(ref byteArray, ref index, Convert.ChangeType(arrayFieldValue.GetValue(i), Enum.GetUnderlyingType(objectsType)));
                    }
                    else if (objectsType.IsValueType)
                    {
                        HandleValueToDevice(ref byteArray, ref index, arrayFieldValue.GetValue(i));
                    }
                }
            }
        }

        protected void HandleValueToDevice(ref Byte[] byteArray, ref int index, object fieldValue)
        {
            // Marshal.SizeOf gives the value's unmanaged width (4 for an int); StructureToPtr
            // writes the value to a temporary native buffer, and Marshal.Copy moves that many
            // bytes to byteArray at index, in the platform's byte order.
            int intsize = Marshal.SizeOf(fieldValue.GetType());

            var handle = Marshal.AllocHGlobal(intsize);
            Marshal.StructureToPtr(fieldValue, handle, true);
            Marshal.Copy(handle, byteArray, index, intsize);
            index = index + intsize;
            // Releases anything StructureToPtr allocated for the value's members before the buffer
            // itself is freed.
            Marshal.DestroyStructure(handle, fieldValue.GetType());
            Marshal.FreeHGlobal(handle);
        }

        /// <summary>
        /// Keeps only fields carrying CommParameterAttribute, in their incoming order; fields
        /// without it never reach the wire.
        /// </summary>
        protected FieldInfo[] RemoveHiddenFields(FieldInfo[] fieldInfoList)
        {
            var copyList = new List<FieldInfo>();

            foreach (var fieldVar in fieldInfoList)
            {
                copyList.Add(fieldVar);
                var attr = fieldVar.GetCustomAttributes(typeof(CommParameterAttribute), true);
                if (attr.Length == 0)
                    copyList.Remove(fieldVar);
            }

            return copyList.ToArray();
        }
        #endregion
        #region Deserialize
        /// <summary>
        /// Reads array elements back to back. The element count is either the preallocated length
        /// or the value of a sibling size field.
        /// </summary>
        protected void HandleArrayFromDevice(Byte[] byteArrayToConvert, ref int index, AiOMessage message, uint dataDicVer, FieldInfo reflectedField,
                                           ref Array arrayFieldValue)
        {
            var attributes = reflectedField.GetCustomAttributes(typeof(ArraySizeFieldAttribute), true);

            if (attributes.Length == 0)
            {
                //the array size is fixed, all the array members have values 
                if (arrayFieldValue == null || arrayFieldValue.Length == 0)
                {
                    throw new ArgumentNullException("A fixed size array arrayFieldValue was not initialized.");
                }
            }
            else
            {
                var lengthAttribute = attributes[0] as ArraySizeFieldAttribute;

                if (lengthAttribute != null)
                {
                    //Length is a variable dependent on another field of the 'AiOMessage'
                    var arraySizeFieldName = lengthAttribute.ArraySizeField;

                    // The count comes from a field of the top-level message, even when this array
                    // sits in a nested class. That field must be read first, so its ParameterIndex
                    // must be lower.
                    var arraySizeFieldInfo = message.GetType().GetField(arraySizeFieldName);
                    var arraySizeFieldValue = arraySizeFieldInfo.GetValue(message);

                    //creating the array with the size received in the field
                    var arraySize = Convert.ToInt32(arraySizeFieldValue);
                    // The element count is compared with the bytes left after index; example: 5
                    // elements with 4 bytes left throws.
                    if (arraySize > byteArrayToConvert.Length - index)
                    {
                        throw new ArgumentOutOfRangeException(arraySizeFieldName, "The array length exceeds the received data.");
                    }

                    // A new array of default elements replaces any existing one.
                    arrayFieldValue = Array.CreateInstance(reflectedField.FieldType.GetElementType(), arraySize);
                }
            }

            var objectsType = reflectedField.FieldType.GetElementType();

            //We have the size of the array and each of its members.. receiving array fields
            for (var i = 0; i < arrayFieldValue.Length; i++)
            {
                if (objectsType.IsClass)
                {
                    object inputClassToArray = null;
                    // Each class element is built fresh by HandleClassFromDevice.
                    HandleClassFromDevice(byteArrayToConvert, ref index, message, dataDicVer, ref inputClassToArray, objectsType);
                    arrayFieldValue.SetValue(inputClassToArray, i);

                }
                else if (objectsType.IsValueType)
                {
                    // Value and enum elements are boxed, filled in place and stored back, as plain
                    // fields are in Deserialize.
                    var value = arrayFieldValue.GetValue(i);
                    HandleValueFromDevice(byteArrayToConvert, ref index, value);
                    arrayFieldValue.SetValue(value, i);
                }
            }
        }

        /// <summary>
        /// Ignores the incoming ClassField and replaces it with a new instance filled field by
        /// field.
        /// </summary>
        protected void HandleClassFromDevice(byte[] byteArrayToConvert, ref int index, AiOMessage message, uint dataDicVer, ref object ClassField, Type classType)
        {
            var type = classType;
            // Needs a public parameterless constructor; arrays without ArraySizeFieldAttribute
            // must be allocated there.
            var classInstance = Activator.CreateInstance(type);

            if (classInstance == null)
            {
                throw new ArgumentNullException("classInstance is Null. for type: classElementType");
            }

            var classFields = classInstance.GetType().GetFields();

            foreach (var reflectedField in classFields)
            {
                if (reflectedField.FieldType.IsArray)
                {
                    var value = reflectedField.GetValue(classInstance) as Array;
                    HandleArrayFromDevice(byteArrayToConvert, ref index, message, dataDicVer, reflectedField, ref value);
                    reflectedField.SetValue(classInstance, value);
                }
                else if (reflectedField.FieldType.IsClass && reflectedField.FieldType != typeof(string))
                {
                    var inputClassValue = reflectedField.GetValue(classInstance);
                    HandleClassFromDevice(byteArrayToConvert, ref index, message, dataDicVer, ref inputClassValue, reflectedField.FieldType);
                    reflectedField.SetValue(classInstance, inputClassValue);
                }
                else if (reflectedField.FieldType.IsEnum)
                {
                    HandleEnumFromDevice(byteArrayToConvert, ref index, classInstance, reflectedField);
                }
                else if (reflectedField.FieldType.IsValueType)
                {
                    var value = reflectedField.GetValue(classInstance);
                    HandleValueFromDevice(byteArrayToConvert, ref index, value);
                    reflectedField.SetValue(classInstance, value);
                }
                else if (reflectedField.FieldType == typeof(string))
                {
                    HandleStringFromDevice(byteArrayToConvert, ref index, classInstance, reflectedField);
                }
            }

            ClassField = classInstance;
        }

        protected void HandleEnumFromDevice(byte[] byteArrayToConvert, ref int index, object objectContainingEnum, FieldInfo reflectedField)
        {
            EnumConverter.ExtractEnumFromByteArray(reflectedField, objectContainingEnum, byteArrayToConvert, ref index);
        }

        protected void HandleValueFromDevice(byte[] byteArrayToConvert, ref int index, object fieldValue)
        {
            // Pins the boxed value and copies Marshal.SizeOf bytes from the buffer straight into
            // its memory, so the caller's box changes in place and the caller writes it back with
            // SetValue.
            var objGcHandle = GCHandle.Alloc(fieldValue, GCHandleType.Pinned);
            var objSize = Marshal.SizeOf(fieldValue.GetType());
            Marshal.Copy(byteArrayToConvert, index, objGcHandle.AddrOfPinnedObject(), objSize);
            index = index + objSize;
            objGcHandle.Free();
        }

        protected void HandleStringFromDevice(byte[] byteArrayToConvert, ref int index, object objectContainingString, FieldInfo reflectedField)
        {
            var result = string.Empty;
            var remainingLength = 0;
            var attributes = reflectedField.GetCustomAttributes(typeof(ArraySizeFieldAttribute), true);

            // Mirror of HandleStringToDevice: without ArraySizeFieldAttribute, the field and index
            // are left untouched.
            if (attributes.Length != 0)
            {
                var maxLengthFieldName = (attributes[0] as ArraySizeFieldAttribute)?.ArraySizeField;
                var maxLength = ((ArraySizeFieldAttribute)attributes[0]).MaxLength;
                int stringLength;
                int stringIndex;

                if (!string.IsNullOrEmpty(maxLengthFieldName))
                {
                    var tempMaxLengthField = objectContainingString.GetType().GetField(maxLengthFieldName);
                    var tempMaxLength = tempMaxLengthField.GetValue(objectContainingString);

                    if (maxLength >= 0)
                    {
                        stringLength = Math.Min(maxLength, Convert.ToInt32(tempMaxLength));
                        // Counted in chars here, not bytes; the doubling happens when index is
                        // advanced below.
                        remainingLength = Math.Abs(maxLength - Convert.ToInt32(tempMaxLength));
                    }
                    else
                        stringLength = Convert.ToInt32(tempMaxLength);
                }
                else if (maxLength >= 0)
                    stringLength = maxLength;
                else
                    throw new ArgumentException("The string length was not defined.");

                // Reads one UTF-16 unit per step and stops early at a NUL or at the end of the
                // buffer; control chars are left out of the result but still consumed.
                for (stringIndex = 0; stringIndex < stringLength && index < byteArrayToConvert.Length; stringIndex++, index += 2)
                {
                    var ch1 = Convert.ToChar(BitConverter.ToUInt16(byteArrayToConvert, index));

                    if (ch1 == 0)
                    {
                        // break skips the loop increment, so stringIndex and index still point at
                        // the NUL, and the jump below covers its two bytes.
                        break;
                    }

                    if (!char.IsControl(ch1))
                        result += ch1;
                }

                reflectedField.SetValue(objectContainingString, result);

                // Moves to the end of the slot. Example: MaxLength 10, size field 4, text "AB":
                // the loop consumes 4 bytes and stops at stringIndex 2, then index moves (4-2+6)*2
                // = 16 more, 20 bytes in all, matching the writer.
                if (remainingLength > 0)
                    index += (stringLength - stringIndex + remainingLength) * 2;
                else
                    index += (stringLength - stringIndex) * 2;
            }
        }
        #endregion
    }
}
