/*
 * Adds reflection helpers to CommonMessage. ClassToString builds a text dump of the fields, and
 * ToString returns that dump. Other helpers copy public field values by name, look up a property
 * value by its Description attribute, and collect the AiOSerializerMessageAttribute instances on a
 * message type. The two static helpers accept any object, not only AiOMessage instances, and
 * return null or an empty list when given null. No state is kept between calls, and each helper
 * reads the runtime type afresh.
 */
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Collections.Generic;

namespace CalreTec.Serializers.AiOSerializer.Messages
{
    /// <summary>
    /// An extended CommonMessage with reflection-based helpers for dumping, copying and querying message data.
    /// </summary>
    public abstract class AiOMessage : CommonMessage
    {
        /// <exclude/>
        protected virtual string ClassToString(object theClass)
        {
            // A null input yields an empty string, because nothing is appended before the return.
            var ret = new StringBuilder(string.Empty);

            if (theClass != null)
            {
                ret.AppendLine(theClass.GetType().Name + ":");

                // GetRuntimeFields also returns non-public fields, so the dump can list more than
                // the public fields that GetDataFromClass returns.
                var theClassFields = theClass.GetType().GetRuntimeFields().ToArray();
                foreach (var theClassField in theClassFields)
                {
                    var theValue = theClassField.GetValue(theClass);
                    if (theValue != null)
                    {
                        if (theClassField.FieldType.IsArray)
                        {
                            // An array field prints its name on its own line, then each element as
                            // name[i] = value; an empty array prints only that header line.
                            var count = ((Array)theValue).Length;
                            ret.AppendLine(theClassField.Name + (":"));
                            if (count > 0)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    // Value-type elements share one line, separated by commas.
                                    // Reference-type and null elements each end their line,
                                    // because for a null element the ?. chain yields null, which
                                    // is not true. E.g. ushort[] vals {5,7} gives "vals[0] = 5,
                                    // vals[1] = 7, " and then a newline.
                                    if ((theValue as Array).GetValue(i)?.GetType().GetTypeInfo().IsValueType == true)
                                    {
                                        ret.Append(theClassField.Name + ("[" + i));
                                        ret.Append("] = ");
                                        ret.Append((theValue as Array).GetValue(i));
                                        ret.Append(", ");
                                    }
                                    else
                                    {
                                        ret.Append(theClassField.Name + ("[" + i));
                                        ret.Append("] = ");
                                        ret.Append((theValue as Array).GetValue(i));
                                        ret.AppendLine(", ");
                                    }
                                }
                                // Closes the run of same-line value-type elements before the next
                                // field.
                                ret.AppendLine();
                            }
                        }
                        else
                        {
                            ret.Append(theClassField.Name);
                            ret.Append(" = ");
                            ret.Append(theValue);
                            ret.Append(", ");
                        }

                    }
                    else
                    {
                        // Null fields are reported rather than skipped, so each field returned by
                        // GetRuntimeFields appears in the dump.
                        ret.Append(theClassField.Name);
                        ret.Append(" is null, ");
                    }
                }
            }

            return ret.ToString();
        }

        /// <exclude/>
        public override string ToString()
        {
            // Routes through the virtual ClassToString, so a subclass override changes this output
            // too.
            return ClassToString(this);
        }

        /// <exclude/>
        public virtual FieldInfo[] GetDataFromClass()
        {
            // Returns public fields only, inherited public ones included; this is the array shape
            // SetDataToClass takes.
            return GetType().GetTypeInfo().GetFields();
        }

        /// <exclude/>
        public virtual void SetDataToClass(FieldInfo[] fieldsInfo)
        {
            // A null fieldsInfo makes the method a no-op.
            if (fieldsInfo != null)
            {
                var currentMessageFields = GetType().GetTypeInfo().GetFields();
                if (currentMessageFields != null)
                {
                    foreach (var currentField in currentMessageFields)
                    {
                        foreach (var field in fieldsInfo)
                        {
                            if ((currentField != null) && currentField.Name == field.Name)
                            {
                                // Fields are matched by name, and the value is read from this
                                // instance through the matched FieldInfo. The break stops at the
                                // first name match, so later duplicates in fieldsInfo are ignored.
                                currentField.SetValue(this, field.GetValue(this));
                                break;
                            }
                        }

                    }
                }
            }
        }

        /// <exclude/>
        public static object GetPropertyByDescription(object message, string description)
        {
            object value = null;
            if (message != null)
            {
                // Only public properties are searched, and the inherit flag also picks up a
                // DescriptionAttribute on overridden base properties. Matching uses exact,
                // case-sensitive string equality.
                var currentMessagePropeties = message.GetType().GetTypeInfo().GetProperties();
                foreach (var currentMessagePropety in currentMessagePropeties)
                {
                    var attributes = currentMessagePropety.GetCustomAttributes(typeof(DescriptionAttribute), true).ToArray();
                    // Once a non-null value is found, later properties are skipped. A match whose
                    // value is null lets the search go on, so a later property with the same
                    // description can still supply a value. E.g. on MeasurementLogEntry,
                    // "DomainValues" returns its ushort[].
                    if (value == null && attributes != null && attributes.Length > 0)
                    {
                        foreach (var attribute in attributes)
                        {
                            if (((DescriptionAttribute)attribute).Description == description)
                            {
                                value = currentMessagePropety.GetValue(message, null);
                                break;
                            }
                        }
                    }
                }
            }
            return value;
        }

        /// <exclude/>
        public virtual void Initialize(AiOMessage aiOMessage)
        {
        }

        /// <exclude/>
        public static List<AiOSerializerMessageAttribute> GetRequestMessageAttributes(object message)
        {
            List<AiOSerializerMessageAttribute> requestMessageAttributes = new List<AiOSerializerMessageAttribute>();
            if (message != null)
            {
                object[] customAttributes = message.GetType().GetCustomAttributes(true);
                foreach (var customAttribute in customAttributes)
                {
                    // The exact type comparison leaves out subclasses of
                    // AiOSerializerMessageAttribute; inherit true includes attributes declared on
                    // base classes.
                    if (customAttribute.GetType() == typeof(AiOSerializerMessageAttribute))
                        requestMessageAttributes.Add(customAttribute as AiOSerializerMessageAttribute);
                }
            }
            // Never null: a null message or no matching attribute gives an empty list.
            return requestMessageAttributes;
        }
    }
}
