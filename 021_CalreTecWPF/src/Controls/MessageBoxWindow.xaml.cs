/*
 * Localized modal replacement for the standard message box. The static Show overloads build a
 * window, block in ShowDialog, then return the MessageBoxResult the window recorded. The private
 * constructor fills in message and caption, builds the buttons for the requested MessageBoxButton
 * and picks a fallback result; the public constructors add an owner, an icon, or both. Each
 * generated button is named after its ButtonsEnums value, and one shared click handler turns that
 * name back into a result before closing. If the window closes without a button click, the Closing
 * handler replaces None with the fallback.
 */
using CalreTec.Dictionary.Resources;
using CalreTec.Reflection;
using CalreTec.WPF.Localization;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CalreTec.WPF.Controls
{
    /// <summary>    
    /// MessageBox window.    
    /// </summary>
    public partial class MessageBoxWindow : Window
    {

        /// <summary>
        /// Backs Message and defaults to an empty string until the constructor assigns the text.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(MessageBoxWindow), new PropertyMetadata(string.Empty));

        public const string MessagePropertyName = nameof(Message);


        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        /// <summary>
        /// Hides Window.DialogResult, which is a bool? and closes the window when set, with a plain
        /// MessageBoxResult. Setting this property never closes anything, so the click handler
        /// calls Close itself.
        /// </summary>
        public new MessageBoxResult DialogResult { get; private set; }

        /// <summary>
        /// Result used when the window closes without a button click. SetButtons assigns it only
        /// for OKCancel, YesNo and YesNoCancel, so an OK-only box keeps MessageBoxResult.None.
        /// </summary>
        private MessageBoxResult _defaultMessageBoxResult;

        private MessageBoxWindow(string messageBoxText, string caption, MessageBoxButton button)
        {
            // Must run before SetButtons and SetImage, because they use ButtonsRoot and
            // ImageBoxImage from the markup.
            InitializeComponent();

            DialogResult = MessageBoxResult.None;

            Message = messageBoxText;

            Title = caption;

            SetButtons(button);

            // Example: a YesNo box closed from the title bar still has None here, so it reports
            // No. After a button click the result is already set and is kept.
            Closing += (sender, args) =>
            {
                if (DialogResult == MessageBoxResult.None)
                    DialogResult = _defaultMessageBoxResult;
            };
        }

        /// <summary>
        /// The shared constructor runs first, so the buttons exist before Owner is assigned.
        /// </summary>
        public MessageBoxWindow(Window owner, string messageBoxText, string caption, MessageBoxButton button) : this(messageBoxText, caption, button)
        {
            Owner = owner;
        }

        public MessageBoxWindow(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage image) : this(messageBoxText, caption, button)
        {
            SetImage(image);
        }

        /// <summary>
        /// Chains through the image constructor, so the icon is set before Owner.
        /// </summary>
        public MessageBoxWindow(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage image) : this(messageBoxText, caption, button, image)
        {
            Owner = owner;
        }

        /// <summary>
        /// Adds the buttons to ButtonsRoot in the order shown, gives focus to the first one (OK or
        /// Yes), and records the fallback result for closes without a click.
        /// </summary>
        private void SetButtons(MessageBoxButton buttons)
        {
            Button button;
            switch (buttons)
            {
                case MessageBoxButton.OKCancel:
                    button = CreateButton(ButtonsEnums.Ok);
                    ButtonsRoot.Children.Add(button);
                    button.Focus();

                    button = CreateButton(ButtonsEnums.Cancel);
                    ButtonsRoot.Children.Add(button);
                    _defaultMessageBoxResult = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    button = CreateButton(ButtonsEnums.Yes);
                    ButtonsRoot.Children.Add(button);
                    button.Focus();

                    button = CreateButton(ButtonsEnums.No);
                    ButtonsRoot.Children.Add(button);
                    _defaultMessageBoxResult = MessageBoxResult.No;
                    break;
                case MessageBoxButton.YesNoCancel:
                    button = CreateButton(ButtonsEnums.Yes);
                    ButtonsRoot.Children.Add(button);
                    button.Focus();

                    button = CreateButton(ButtonsEnums.No);
                    ButtonsRoot.Children.Add(button);

                    button = CreateButton(ButtonsEnums.Cancel);
                    ButtonsRoot.Children.Add(button);
                    _defaultMessageBoxResult = MessageBoxResult.Cancel;
                    break;
                // Covers MessageBoxButton.OK and any other value with a single OK button, leaving
                // the fallback at None.
                default:
                    button = CreateButton(ButtonsEnums.Ok);
                    ButtonsRoot.Children.Add(button);
                    button.Focus();
                    break;
            }
        }

        /// <summary>
        /// Hand, Exclamation and Asterisk share their values with Error/Stop, Warning and
        /// Information, so those kinds get the same images. None, or any other kind, leaves
        /// imagePath null.
        /// </summary>
        private void SetImage(MessageBoxImage image)
        {
            string imagePath = null;
            switch (image)
            {
                case MessageBoxImage.Hand:
                    imagePath = @"../Resources/Images/Annotations/png/Error_32x32_color.png";
                    break;
                case MessageBoxImage.Question:
                    imagePath = @"../Resources/Images/Annotations/png/Question_32x32_color.png";
                    break;
                case MessageBoxImage.Exclamation:
                    imagePath = @"../Resources/Images/Annotations/png/Warning_32x32_color.png";
                    break;
                case MessageBoxImage.Asterisk:
                    imagePath = @"../Resources/Images/Annotations/png/Information_32x32_color.png";
                    break;
            }

            // A null path clears the image instead of loading a bitmap.
            ImageBoxImage.Source = !string.IsNullOrEmpty(imagePath) ? new BitmapImage(new Uri(imagePath, UriKind.Relative)) : null;
        }

        /// <summary>
        /// Name is set to the enum's text ("Ok", "Cancel", ...), which newButton_Click compares
        /// against. Content carries the localized label, so translation does not affect result
        /// mapping.
        /// </summary>
        private Button CreateButton(ButtonsEnums button)
        {
            var newButton = new Button
            {
                Name = button.ToString(),
                Content = FromEnumToString(button),

                Width = 75.0,
                Height = 23.0,
                Margin = new Thickness(3.0, 0, 3.0, 0),

                Style = (Style)FindResource(ToolBar.ButtonStyleKey),
                BorderThickness = new Thickness(1.0),
                BorderBrush = new SolidColorBrush(Color.FromArgb(63, 50, 66, 79)),
                Background = new SolidColorBrush(Color.FromArgb(100, 240, 240, 240))
            };
            newButton.Click += newButton_Click;
            return newButton;
        }

        /// <summary>
        /// Takes the resource property's name through ReflectionHelper.GetPropertyName and passes
        /// it to GetUiString to get the label. Throws for any value outside the four buttons.
        /// </summary>
        private string FromEnumToString(ButtonsEnums button)
        {
            string content;
            switch (button)
            {
                case ButtonsEnums.Ok:
                    content = ReflectionHelper.GetPropertyName(() => Strings.OK).GetUiString();
                    break;
                case ButtonsEnums.Yes:
                    content = ReflectionHelper.GetPropertyName(() => Strings.Yes).GetUiString();
                    break;
                case ButtonsEnums.No:
                    content = ReflectionHelper.GetPropertyName(() => Strings.No).GetUiString();
                    break;
                case ButtonsEnums.Cancel:
                    content = ReflectionHelper.GetPropertyName(() => Strings.Cancel).GetUiString();
                    break;
                default:
                    throw new NotSupportedException("Not supported ");
            }
            return content;
        }

        /// <summary>
        /// Maps the clicked button's Name to a result without regard to case. Example: the button
        /// named "Yes" sets Yes, then Close raises Closing, which keeps Yes because it is no longer
        /// None.
        /// </summary>
        private void newButton_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            if (button.Name.Equals(ButtonsEnums.Ok.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                DialogResult = MessageBoxResult.OK;
            }
            else if (button.Name.Equals(ButtonsEnums.Yes.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                DialogResult = MessageBoxResult.Yes;
            }
            else if (button.Name.Equals(ButtonsEnums.No.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                DialogResult = MessageBoxResult.No;
            }
            else if (button.Name.Equals(ButtonsEnums.Cancel.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                DialogResult = MessageBoxResult.Cancel;
            }
            else
            {
                throw new NotSupportedException("Not supported name for the button name.");
            }

            Close();
        }

        /// <summary>
        /// These overloads pass a null caption and the OK button; each one blocks until the window
        /// closes.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, null, MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return Show(messageBoxText, caption, MessageBoxButton.OK);
        }

        /// <summary>
        /// Builds an owned OK box with no caption and no icon.
        /// </summary>
        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            var msgBox = new MessageBoxWindow(owner, messageBoxText, null, MessageBoxButton.OK);
            msgBox.ShowDialog();

            return msgBox.DialogResult;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            var msgBox = new MessageBoxWindow(messageBoxText, caption, button);
            msgBox.ShowDialog();

            return msgBox.DialogResult;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            var msgBox = new MessageBoxWindow(messageBoxText, caption, button, image);
            msgBox.ShowDialog();

            return msgBox.DialogResult;
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            var msgBox = new MessageBoxWindow(owner, messageBoxText, caption, button, image);
            msgBox.ShowDialog();

            return msgBox.DialogResult;
        }

        /// <summary>
        /// Only the names matter: CreateButton stores them in Button.Name and the click handler
        /// matches them again.
        /// </summary>
        private enum ButtonsEnums
        {
            Ok = 0,
            Cancel = 1,
            Yes = 2,
            No = 3
        }
    }

}
