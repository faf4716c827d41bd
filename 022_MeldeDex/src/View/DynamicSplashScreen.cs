/*
 * A borderless, fixed-size, always-on-top window that stays out of the taskbar and places itself
 * at the centre of the primary screen once it has loaded.
 */
using System.Windows;

namespace MeldeDex.View
{
    /// <summary>
    /// <see cref="Window"/> for showing "splash screen" at the begining of application.
    /// </summary>
    public class DynamicSplashScreen : Window
    {
        public DynamicSplashScreen()
        {
            this.ShowInTaskbar = false;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStyle = WindowStyle.None;
            this.Topmost = true;

            Loaded += DynamicSplashScreen_Loaded;
        }

        void DynamicSplashScreen_Loaded(object sender, RoutedEventArgs e)
        {
            // Centring uses the window's own Width and Height, so a 600-wide window on a 1920-wide
            // screen gets Left = (1920 - 600) / 2 = 660.
            this.Left = (SystemParameters.PrimaryScreenWidth - this.Width) / 2;
            this.Top = (SystemParameters.PrimaryScreenHeight - this.Height) / 2;
        }
    }
}
