/*
 * Contract for a settable pair of application name and instance id.
 */
namespace CalreTec.Types.Application
{
    public interface IApplicationInformation
    {
        string ApplicationName { get; set; }

        string ApplicationInstanceId { get; set; }
    }
}
