/*
 * Per-channel flag that records whether that communication type is supported.
 */
namespace CalreTec.DeviceDetector.Helper
{
    public class CommAttributs
    {
        public bool IsSupported;

        public CommAttributs(bool isSupported)
        {
            IsSupported = isSupported;
        }
    }
}
