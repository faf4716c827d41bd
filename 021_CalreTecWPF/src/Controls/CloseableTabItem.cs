using System.Windows;
using System.Windows.Controls;

// CloseableTabItem's style is in this assembly's Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace CalreTec.WPF.Controls
{
    /// <summary>
    /// Represents tab item with close button
    /// </summary>
    public class CloseableTabItem : TabItem
    {
        /// <summary>
        /// Bubbling routed event, so one handler on a parent such as the TabControl can close any
        /// tab.
        /// </summary>
        public static readonly RoutedEvent CloseTabEvent = EventManager.RegisterRoutedEvent("CloseTab", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CloseableTabItem));

        /// <summary>
        /// Event of close tab
        /// </summary>
        public event RoutedEventHandler CloseTab
        {
            // For CLR event visibility, should add and remove
            add { AddHandler(CloseTabEvent, value); }
            remove { RemoveHandler(CloseTabEvent, value); }
        }


        static CloseableTabItem()
        {
            // The theme must supply a style for this type whose template holds the close button.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (CloseableTabItem), new FrameworkPropertyMetadata(typeof (CloseableTabItem)));
        }

        /// <summary>
        /// Override OnApllyTemplate, register close button click event
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The part is optional: without a Button named PART_Close the tab has no close action.
            var closeButton = GetTemplateChild("PART_Close") as Button;
            if (closeButton != null) closeButton.Click += closeButton_Click;
        }

        /// <summary>
        /// Call close event by rasing routed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void closeButton_Click(object sender, RoutedEventArgs e)
        {
            // This tab is the source, so handlers know which tab to remove.
            RaiseEvent(new RoutedEventArgs(CloseTabEvent, this));
        }

    }
}
