/*
 * Defines the SetDeviceCalibration request on the DeviceCalibrationMessage layout from the
 * response namespace, marked as needing a reply. Initialize copies the calibration values listed
 * in it from a received message, so this request's values mirror that message's.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Response;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    [Serializable()]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.SetDeviceCalibration, AiOSerializer.KnownTypes.AiOEnums.AiOMessageTypeType.RequestRequiringResponse)]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.SetDeviceCalibration, typeof(SetDeviceCalibrationMessage))]
    public class SetDeviceCalibrationMessage : DeviceCalibrationMessage
    {
        /// <summary>
        /// Copies fifteen properties one by one: date, result and temperature of the last
        /// calibration, the RGB and Occ RGB scale factors, the four LED scale factors, Param5 and
        /// Param6. Properties not named here keep their current values.
        /// </summary>
        public override void Initialize(AiOMessage aiOMessage)
        {
            // The explicit cast throws InvalidCastException unless the argument is a
            // DeviceCalibrationMessage or a subclass, such as another SetDeviceCalibrationMessage.
            // A null argument passes the cast and fails on the next line.
            DeviceCalibrationMessage message = (DeviceCalibrationMessage) aiOMessage;
            LastCalibrationDate = (message.LastCalibrationDate);
            LastCalibrationResult = message.LastCalibrationResult;
            CalibrationTemperature = message.CalibrationTemperature;
            RScaleFactor = message.RScaleFactor;
            GScaleFactor = message.GScaleFactor;
            BScaleFactor = message.BScaleFactor;
            OccRScaleFactor = message.OccRScaleFactor;
            OccGScaleFactor = message.OccGScaleFactor;
            OccBScaleFactor = message.OccBScaleFactor;
            Led740ScaleFactor = message.Led740ScaleFactor;
            Led850ScaleFactor = message.Led850ScaleFactor;
            Led940ScaleFactor = message.Led940ScaleFactor;
            Led625ScaleFactor = message.Led625ScaleFactor;
            // Param5 and Param6 are the only numbered parameters this method copies.
            Param5 = message.Param5;
            Param6 = message.Param6;
        }
    }
}
