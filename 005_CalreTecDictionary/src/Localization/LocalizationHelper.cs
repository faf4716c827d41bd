using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace CalreTec.Dictionary.Localization
{
    /// <summary>
    /// เก็บ codeing หรือ helper ที่เกี่ยวข้องกับ resource manager เอาไว้
    /// </summary>
    public class LocalizationHelper
    {
        /// <summary>
        /// System ควร set default culture info นี้ไว้ดู
        /// </summary>
        public static CultureInfo GetDefaultCulture()
        {
            // Each call builds a new CultureInfo instance.
            return new CultureInfo("en-US");
        }

        /// <summary>
        /// ตรวจสอบ culture info ว่าถูก support ไหม
        /// </summary>
        public static bool IsSupportedCulture(CultureInfo cultureInfo)
        {
            // Parents are not tried, so only an exact resource set for this culture counts. A
            // request for a culture is not supported through its parent or the neutral fallback
            // resources.
            var srsDefault = Resources.Countries.Countries.ResourceManager.GetResourceSet(cultureInfo, true, false);

            if (srsDefault != null)
                return true;
            else
                return false;
        }
    }

}
