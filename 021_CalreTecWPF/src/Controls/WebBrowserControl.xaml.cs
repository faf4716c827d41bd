/*
 * User control that wraps a WPF WebBrowser with an address box and back, forward and go-to-page
 * commands. Navigation is driven by the Address dependency property: each change runs
 * OnAddressChanged, which navigates the browser and loads about:blank if Navigate throws. Pressing
 * Return in the address box navigates straight to the typed text. Every navigation writes its
 * target back into the box and silences script errors. The IsAddressReadOnly change callback
 * copies its value into the text box's IsReadOnly.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace CalreTec.WPF.Controls
{
    /// <summary>
    /// Interaction logic for WebBrowserControl.xaml
    /// </summary>
    public partial class WebBrowserControl : UserControl
    {
        public WebBrowserControl()
        {
            InitializeComponent();
            // Changing Address from its null default to an empty string raises OnAddressChanged,
            // so a navigation is attempted during construction.
            IsAddressReadOnly = false;
            Address = "";
        }

        private void txtUrl_KeyUp(object sender, KeyEventArgs e)
        {
            // Navigates to the typed text directly, without updating Address.
            if (e.Key == Key.Return)
                WbSample.Navigate(TxtUrl.Text);
        }

        private void wbSample_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Script errors are silenced before each navigation through the browser's COM object.
            HideScriptErrors(WbSample, true);
            TxtUrl.Text = e.Uri.OriginalString;
        }

        private void BrowseBack_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = WbSample != null && WbSample.CanGoBack;
        }

        private void BrowseBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WbSample.GoBack();
        }

        private void BrowseForward_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = WbSample != null && WbSample.CanGoForward;
        }

        private void BrowseForward_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WbSample.GoForward();
        }

        private void GoToPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Uri resultUri;
            // Enabled only while the box text parses as a relative or absolute URI.
            e.CanExecute = TxtUrl?.Text != null && Uri.TryCreate(TxtUrl.Text, UriKind.RelativeOrAbsolute, out resultUri);
        }

        private void GoToPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Runs the Address change callback with empty arguments, so it navigates to the
            // current Address value, not to the box text.
            OnAddressChanged(this, new DependencyPropertyChangedEventArgs());
        }


        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register("Address", typeof(string), typeof(WebBrowserControl), new FrameworkPropertyMetadata(OnAddressChanged));

        public static readonly DependencyProperty IsAddressReadOnlyProperty = DependencyProperty.Register("IsAddressReadOnly", typeof(bool), typeof(WebBrowserControl), new FrameworkPropertyMetadata(OnIsAddressReadOnlyChanged));

        public static readonly DependencyProperty IsAddressBarVisibleProperty = DependencyProperty.Register("IsAddressBarVisible", typeof(bool), typeof(WebBrowserControl), new FrameworkPropertyMetadata((PropertyChangedCallback)null));


        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }


        public bool IsAddressReadOnly
        {
            get { return (bool)GetValue(IsAddressReadOnlyProperty); }
            set { SetValue(IsAddressReadOnlyProperty, value); }
        }


        public bool IsAddressBarVisible
        {
            get { return (bool)GetValue(IsAddressBarVisibleProperty); }
            set { SetValue(IsAddressBarVisibleProperty, value); }
        }



        /// <summary>
        /// Reads WebBrowser's non-public _axIWebBrowser2 field by reflection and sets Silent on
        /// that COM object through a late-bound call. It returns without effect if the field does
        /// not exist or is still null.
        /// </summary>
        public void HideScriptErrors(WebBrowser wb, bool hide)
        {
            FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fiComWebBrowser == null) return;
            object objComWebBrowser = fiComWebBrowser.GetValue(wb);

            objComWebBrowser?.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { hide });
        }


        private static void OnIsAddressReadOnlyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var wc = (WebBrowserControl)o;
            wc.TxtUrl.IsReadOnly = wc.IsAddressReadOnly;
        }

        /// <summary>
        /// Navigation failures are caught, written to debug output, and replaced by a blank page.
        /// </summary>
        private static void OnAddressChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var wc = (WebBrowserControl)o;
            try
            {
                wc.WbSample.Navigate(wc.Address);
            }
            catch (Exception)
            {
                Debug.WriteLine($"Web page navigation failed for {wc.Address}.");
                wc.WbSample.Navigate("about:blank");
            }
        }
    }
}
