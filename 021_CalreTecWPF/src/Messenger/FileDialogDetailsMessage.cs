/*
 * Holds MVVM Light notification messages that carry file-dialog or message-box settings from a
 * sender to whichever receiver shows the dialog. Each message passes a fixed notification string
 * to its base class, which lets receivers tell the kinds apart. The receiver writes the outcome
 * back into a settable property on the same instance, and the sender reads it once sending
 * returns.
 */
using System.Windows;
using GalaSoft.MvvmLight.Messaging;



namespace CalreTec.WPF.Messenger
{
    public class FileDialogDetailsMessage : NotificationMessage
    {
        public string FileName { get; }

        public string Title { get; }

        public string Filter { get; }

        public string InitialDirectory { get; }

        public string DefaultExtension { get; }

        /// <summary>
        /// This is the only settable member, and the receiver fills it with the path that was
        /// chosen.
        /// </summary>
        public string FilePath
        {
            get;
            set;
        }

        public FileDialogType FileDialog { get; }



        /// <summary>
        /// defaultExt is optional and becomes an empty string when it is omitted.
        /// </summary>
        public FileDialogDetailsMessage(object sender, FileDialogType fileDialogType,
            string fileName, string title, string filter, string initialDirectory, string defaultExt = "")
            : base(sender, "FileDialogDetails")
        {
            FileDialog = fileDialogType;
            FileName = fileName;
            Title = title;
            Filter = filter;
            InitialDirectory = initialDirectory;
            DefaultExtension = defaultExt;
        }

        public enum FileDialogType
        {
            SaveFileDialog,
            OpenFileDialog
        }
    }

    public class MessageBoxDetailsWithOwnerTransferMessage: MessageBoxDetailsTransferMessage
    {
        public Window Owner { get; }

        /// <summary>
        /// This reuses the message-box data and adds the window that should own the box.
        /// </summary>
        public MessageBoxDetailsWithOwnerTransferMessage(object sender, string caption, string text,
            MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.None) 
            : base(sender, caption, text, button, image)
        {
            // The sender must be a Window, or the cast throws InvalidCastException; a null sender
            // gives a null Owner.
            Owner = (Window) sender;
        }
    }

    public class MessageBoxDetailsTransferMessage : NotificationMessage
    {

        public string Caption { get; }

        public string Text { get; }

        public MessageBoxButton Button { get; }

        public MessageBoxImage Image { get; }

        /// <summary>
        /// This stays at its default value until a receiver stores the button the user pressed.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        public MessageBoxDetailsTransferMessage(object sender, string caption, string text,
               MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.None)
            : base(sender, "MessageBoxDetails")
        {
            Caption = caption;
            Text = text;
            Button = button;
            Image = image;
        }
    }
}
