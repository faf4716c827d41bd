/*
 * Nests the ushort ArmCuff enum: Large 0, Medium 1, Small 2, Auto 3.
 */
namespace CalreTec.FirmwareUpgrader.Types.Enums
{
    public class AiOTypesEnums
    {
        #region Enum Types Definitions

        public enum ArmCuff : ushort
        {
            Large = 0,
            Medium,
            Small,
            Auto
        }

        #endregion
    }
}
