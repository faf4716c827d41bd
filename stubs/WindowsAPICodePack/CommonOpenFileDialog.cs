// Stand-in for Microsoft.WindowsAPICodePack (not served here): the folder picker App.OpenFolderDialog
// uses, shown through WPF's own OpenFolderDialog. The Ensure*/list options are kept for the caller
// and are what that dialog does anyway.
using Microsoft.Win32;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult { None, Ok, Cancel }

    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }
        public string InitialDirectory { get; set; }
        public string DefaultDirectory { get; set; }
        public bool AddToMostRecentlyUsedList { get; set; }
        public bool AllowNonFileSystemItems { get; set; }
        public bool EnsureFileExists { get; set; }
        public bool EnsurePathExists { get; set; }
        public bool EnsureReadOnly { get; set; }
        public bool EnsureValidNames { get; set; }
        public bool Multiselect { get; set; }
        public bool ShowPlacesList { get; set; }
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            var dialog = new OpenFolderDialog
            {
                InitialDirectory = InitialDirectory,
                DefaultDirectory = DefaultDirectory,
                AddToRecent = AddToMostRecentlyUsedList,
                Multiselect = Multiselect
            };
            if (dialog.ShowDialog() != true)
                return CommonFileDialogResult.Cancel;
            FileName = dialog.FolderName;
            return CommonFileDialogResult.Ok;
        }
    }
}
