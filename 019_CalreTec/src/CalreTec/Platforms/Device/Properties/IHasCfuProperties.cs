/*
 * Exposes only a device's CFU type, for code needing nothing more.
 */
namespace CalreTec.Platforms.Device.Properties
{
    public interface IHasCfuProperties
    {
        CalreTecCfu.CfuType CfuType { get; }
    }
}
