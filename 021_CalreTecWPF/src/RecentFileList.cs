using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using CalreTec.Collection;

namespace CalreTec.WPF
{
    /// <summary>
    /// A separator in a menu item that lists the recent files after itself each time the menu
    /// opens; clicking one raises <see cref="MenuClick"/>.
    /// </summary>
    public class RecentFileList : Separator
    {
        public class MenuClickEventArgs : EventArgs
        {
            public MenuClickEventArgs(string filepath)
            {
                Filepath = filepath;
            }

            public string Filepath { get; }
        }

        private readonly RecentFilesCollection _files;
        private readonly List<MenuItem> _menuItems = new List<MenuItem>();

        public event EventHandler<MenuClickEventArgs> MenuClick;

        /// <summary>
        /// Ten files in "RecentFiles.xml" beside the program, at most 64 KB: the program's default settings.
        /// </summary>
        public RecentFileList() : this(10, Path.Combine(AppContext.BaseDirectory, "RecentFiles.xml"), 65536)
        {
        }

        public RecentFileList(int maxNumberOfFiles, string xmlFilePath, int maxXmlFileSize)
        {
            _files = new RecentFilesCollection(maxNumberOfFiles, xmlFilePath, maxXmlFileSize);
            Loaded += (sender, args) =>
            {
                if (Parent is MenuItem parent)
                {
                    parent.SubmenuOpened -= OnSubmenuOpened;
                    parent.SubmenuOpened += OnSubmenuOpened;
                    FillMenu(parent);
                }
            };
        }

        public void InsertFile(string filepath)
        {
            _files.Insert(filepath);
        }

        public void RemoveFile(string filepath)
        {
            _files.Remove(filepath);
        }

        private void OnSubmenuOpened(object sender, RoutedEventArgs e)
        {
            FillMenu((MenuItem)sender);
        }

        private void FillMenu(MenuItem parent)
        {
            foreach (var item in _menuItems)
                parent.Items.Remove(item);
            _menuItems.Clear();

            var index = parent.Items.IndexOf(this);
            foreach (var filepath in _files.GetFiles())
            {
                // "_1 C:\a.cfu": the number is the access key, so underscores in the path are doubled.
                var item = new MenuItem { Header = $"_{_menuItems.Count + 1} {filepath.Replace("_", "__")}" };
                item.Click += (sender, args) => MenuClick?.Invoke(this, new MenuClickEventArgs(filepath));
                _menuItems.Add(item);
                parent.Items.Insert(++index, item);
            }
            Visibility = _menuItems.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
