/*
 * Adds read-only values from a CRegionInfoExtended to the base region view model, which holds the
 * model.
 */
using CalreTec.Localization;
using System.Globalization;

namespace MeldeDex.ViewModel
{
    public class CRegionInfoExtendedViewModel : CRegionInfoViewModel
    {
        public new CRegionInfoExtended Model
        {
            // The constructor hands the extended model to the base, so this cast reads back that
            // same object.
            get { return (CRegionInfoExtended)base.Model; }
        }

        public const string NativeNamePropertyName = "NativeName";

        public string NativeName
        {
            // Yields an empty string when either RegionInfo or its native name is null.
            get { return Model.RegionInfo?.NativeName ?? ""; }
        }

        public const string IsTwoLettersSupportedByWindowsPropertyName = "IsTwoLettersSupportedByWindows";
        public bool IsTwoLettersSupportedByWindows
        {
            get { return Model.IsTwoLettersSupportedByWindows; }
        }

        public CRegionInfoExtendedViewModel(CRegionInfoExtended model) : base(model)
        {
        }
    }
}
