using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using CalreTec.Serializers.AiOSerializer.Messages.COG.Response;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.Messages.MTX._107.Response;
using CalreTec.Serializers.AiOSerializer.Messages.Response;

namespace CalreTec.Serializers.AiOSerializer.Messages
{
    /// <summary>
    /// A common message.
    /// Any user message that directly or indirectly derives from this message, will be serialized according to SerializeAttribute/
    /// </summary>
    [Serializable]
    public abstract class CommonMessage : IAiOMessage.IAiOMessageType
    {
        /// <exclude/>
        protected bool isDirty = false;

        /// <summary>
        /// Get/Set the data dictionary version
        /// </summary>
        public virtual uint DD_Version { get; set; }

        /// <exclude/>
        public virtual bool IsDirty
        {
            get
            {
                return isDirty;
            }
            protected set
            {
                isDirty = value;
            }
        }

        /// <exclude/>
        public virtual uint DataDictionaryVersion
        {
            get
            {
                return DD_Version;
            }
            protected set
            {
                DD_Version = value;
            }
        }

        /// <summary>
        /// Retrieve the message's size
        /// </summary>
        /// <param name="dataDicVer">the version of Data Dictionary to use for size calculation</param>
        /// <returns>the message's size</returns>
        public virtual int GetSize(uint dataDicVer)
        {
            return GetSize(this, dataDicVer);
        }

        /// <summary>
        /// Retrieve a certain message's part size
        /// </summary>
        /// <param name="measuredObj">A message's part (object)</param>
        /// <param name="dataDicVer">the version of Data Dictionary to use for size calculation</param>
        /// <returns>A certain message's part size</returns>
        public virtual int GetSize(object measuredObj, uint dataDicVer)
        {
            var theClassSize = 0;
            // A data dictionary version of zero always yields size 0, as does a null object.
            if (dataDicVer != 0 && measuredObj != null)
            {
                var theClassFields = measuredObj.GetType().GetFields();

                foreach (var theClassField in theClassFields)
                {
                    // Enums are measured by their underlying type, e.g. a byte-backed enum adds 1
                    // byte.
                    if (theClassField.FieldType.IsEnum)
                        theClassSize += Marshal.SizeOf(Enum.GetUnderlyingType(theClassField.FieldType));
                    else if (theClassField.FieldType.IsValueType)
                        theClassSize += Marshal.SizeOf(theClassField.FieldType);
                    else if (theClassField.FieldType == typeof(string))
                    {
                        var arraySizeAttribute = theClassField.GetCustomAttributes(typeof(ArraySizeFieldAttribute), true);
                        // Strings without ArraySizeFieldAttribute add nothing to the size. With
                        // it, two bytes per character are counted, e.g. MaxLength 20 adds 40
                        // bytes.
                        if (arraySizeAttribute != null && arraySizeAttribute.Length > 0)
                            theClassSize += ((ArraySizeFieldAttribute)arraySizeAttribute[0]).MaxLength * 2;//unicode char count is two bytes, unlike ascii.
                    }
                    else if (theClassField.FieldType.IsArray)
                    {
                        var fieldArray = theClassField.GetValue(measuredObj) as Array;

                        // A null array adds nothing, so the size depends on the current contents
                        // and not just the type.
                        if (fieldArray == null)
                        {
                            continue;
                        }

                        var underLyingType = theClassField.FieldType.GetElementType();

                        // Class arrays are sized from their first element times the count,
                        // assuming all elements have the same size; for an empty array the boxed 0
                        // passed instead has no public fields and adds 0.
                        if (underLyingType.IsClass)
                            theClassSize += GetSize(((Array)theClassField.GetValue(measuredObj)).Length > 0 ? ((Array)theClassField.GetValue(measuredObj)).GetValue(0) : 0, dataDicVer) * fieldArray.Length;
                        else if (underLyingType.IsValueType)
                            theClassSize += Marshal.SizeOf(underLyingType) * fieldArray.Length;
                    }
                    else if (theClassField.FieldType.IsClass)
                        theClassSize += GetSize(theClassField.GetValue(measuredObj), dataDicVer);
                }
            }
            return theClassSize;
        }

        /// <summary>
        /// Update the message's EntryLength parameter
        /// </summary>
        public virtual void UpdateEntryLength(string dataDicVer)
        {
            if (dataDicVer != String.Empty)
            {
                // The dotted version is turned into a number by dropping the dots, e.g. "1.0.8"
                // becomes 108. A string with no digits throws a format exception.
                var ver = Convert.ToUInt32(dataDicVer.Replace(".", ""));
                UpdateEntryLength(ver);
            }
        }

        /// <summary>
        /// Update the message's EntryLength parameter
        /// </summary>
        public virtual void UpdateEntryLength(uint dataDicVer)
        {
            // Only these four message types carry an entryLength field; calls on any other type do
            // nothing.
            if (GetType() == typeof(SamplesMessage) ||
                GetType() == typeof(MeasurementLogResultsMessage) ||
                GetType() == typeof(LastMeasurementResultAiOMessage) ||
                GetType() == typeof(MTXLastMeasurementResultMessage))
            {
                var entryLengthField = GetType().GetField("entryLength");
                if (entryLengthField != null)
                {
                    var fieldsOfCurrentMessage = GetType().GetFields();
                    foreach (var fieldOfCurrentMessage in fieldsOfCurrentMessage)
                    {
                        if (!fieldOfCurrentMessage.FieldType.IsArray)
                        {
                            continue;
                        }

                        var currentMessageArrayOfDomainValues = fieldOfCurrentMessage.GetValue(this) as Array;
                        var currentMessageRecord = currentMessageArrayOfDomainValues;

                        // entryLength is set to the size of the first element of each non-empty
                        // array field, so when several arrays qualify the last one in field order
                        // wins. The cast to ushort truncates sizes above 65535.
                        if (currentMessageRecord != null && currentMessageRecord.Length > 0)
                            entryLengthField.SetValue(this, (ushort)GetSize(currentMessageRecord.GetValue(0), dataDicVer));
                    }
                }
            }
        }

        /// <summary>
        /// Initialize the message's parameters for test purposes only.
        /// </summary>
        public virtual void InitializeForTestOnly(string dataDicVersion)
        {
        }

        /// <summary>
        /// Clear the isDirty flag
        /// </summary>
        public virtual void ClearIsDirtyFlag()
        {
            isDirty = false;
        }
    }
}
