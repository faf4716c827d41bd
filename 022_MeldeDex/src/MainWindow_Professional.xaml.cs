/*
 * Sets up the main window once it has loaded. It takes the main view model from the
 * ViewModelLocator in DataContext and gives it the window's recent-file list. It then subscribes
 * to messenger traffic that asks the window to restore itself, open a modal dialog, or show a web
 * page in a tab. Each dialog handler builds its view around the message's view model and closes it
 * on a NotificationMessage from that same view model. Depending on the reported button, it then
 * runs the message's callback. All subscriptions are made inside the Loaded handler, so no message
 * is handled before the window has loaded, and any exception during setup is shown in a message
 * box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CalreTec.WPF;
using Microsoft.Win32;
using CalreTec.Mvvm.Messenger;
using MeldeDex.ViewModel;
using MeldeDex.View;
using GalaSoft.MvvmLight.Messaging;
using CalreTec.WPF.Controls;
using System.Threading;
using System.Collections.Generic;

namespace MeldeDex
{
    /// <summary>
    /// Interaction logic for MainWindow_Professional.xaml
    /// </summary>
    public partial class MainWindow_Professional : Window
    {
        #region Data members

        /// <summary>
        /// Main view model taken from the locator; it stays null until Loaded runs, and the restore
        /// and sign-in handlers read it later.
        /// </summary>
        private MainViewModelBase _vm;

        #endregion

        #region Constructor

        public MainWindow_Professional()
        {
            InitializeComponent();

            // The handler is async, so the setup after each awaited SetIsBusy call resumes only
            // once that call completes.
            this.Loaded += async (s, a) =>
            {
                try
                {
                    // If DataContext is not a ViewModelLocator, locator is null and the next line
                    // throws NullReferenceException, which the catch below reports.
                    var locator = DataContext as ViewModelLocator;
                    _vm = locator.Main;
                    // Hands the view model the RecentFileList control declared in XAML, so the
                    // view model can work with the window's list directly.
                    _vm.RecentFileList = RecentFileList;

                    // Raises the busy flag, attaches the cache visibility hook, then clears the
                    // flag; if the view model is already busy, the hook is never attached.
                    if (_vm.IsBusy == false)
                    {
                        await _vm.SetIsBusy(true);
                        this.Cache.IsVisibleChanged += Cache_IsVisibleChanged;
                        await _vm.SetIsBusy(false);
                    }

                    // Plain string commands on the MainWindow token. The two tab-selection
                    // requests are accepted and do nothing, "Restore main window" restores the
                    // window, and any other string throws NotSupportedException back into the
                    // sender's Send call.
                    Messenger.Default.Register<string>(this, MessengerToken.MainWindow, (p) =>
                    {
                        if (p == "Select device manager tab page")
                        {
                        }
                        else if (p == "Select configuration tab page")
                        {
                        }
                        else if (p == "Restore main window")
                        {
                            // The messenger invokes handlers on the sender's thread, but
                            // WindowState may only be changed on the window's dispatcher thread.
                            // The change is made directly there, or marshalled with Invoke, which
                            // waits until it has run.
                            if (Dispatcher.CheckAccess() == true)
                            {
                                if (this.WindowState == WindowState.Minimized)
                                    this.WindowState = WindowState.Normal;
                                // Makes controls bound to ProgramOrCancel re-query whether they
                                // are enabled after the window comes back.
                                _vm.ProgramOrCancel.RaiseCanExecuteChanged();
                            }
                            else
                            {
                                this.Dispatcher.Invoke(() =>
                                    {
                                        if (this.WindowState == WindowState.Minimized)
                                            this.WindowState = WindowState.Normal;
                                        _vm.ProgramOrCancel.RaiseCanExecuteChanged();
                                    }
                                );
                            }
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }
                    });

                    // Opens the registration dialog. A message with any notification other than
                    // "OpenRegistrationWindow" throws NotSupportedException.
                    Messenger.Default.Register<NotificationMessageActionWithObject<RegistrationFormViewModel>>(this, (m) =>
                    {
                        if (m.Notification == "OpenRegistrationWindow")
                        {
                            // Title keeps only the text before the first '-', so "MeldeDex -
                            // Project" gives "MeldeDex " with its trailing space; a title without
                            // '-' is kept whole.
                            var form = new RegistrationWindow()
                            {
                                DataContext = m.Message,
                                Style = this.Style,
                                Icon = this.Icon,
                                Owner = this,
                                Title = this.Title.Split('-')[0]
                            };
                            Action<GalaSoft.MvvmLight.Messaging.NotificationMessage> action = null;
                            // Reference equality with the message's view model filters out
                            // notifications from other senders. Any matching notification closes
                            // the form first; OK then runs the callback only if the view model is
                            // dirty, Cancel does nothing, and anything else throws.
                            action = (n) =>
                            {
                                if (m.Message == n.Sender)
                                {
                                    form.Close();

                                    var vm = n.Sender as RegistrationFormViewModel;

                                    if (n.Notification == "OkButtonClicked")
                                    {
                                        if (vm.IsDirty == true)
                                            m.Execute(vm);
                                    }
                                    else if (n.Notification == "CancelButtonClicked")
                                    {
                                    }
                                    else
                                    {
                                        throw new NotSupportedException();
                                    }
                                }
                            };
                            // The listener exists only while the dialog is shown. ShowDialog
                            // blocks until the form closes, and the Unregister below then stops
                            // later notifications from reaching this closure.
                            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, action);
                            form.ShowDialog();
                            Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, action);
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }
                    });

                    // Opens the support dialog with the same pattern as registration, triggered by
                    // "OpenSupportWindow"; OK runs the callback only when the view model is dirty.
                    Messenger.Default.Register<NotificationMessageActionWithObject<SupportRequestViewModel>>(this, (m) =>
                    {
                        if (m.Notification == "OpenSupportWindow")
                        {
                            var form = new SupportRequestView()
                            {
                                DataContext = m.Message,
                                Style = this.Style,
                                Icon = this.Icon,
                                Owner = this,
                                Title = this.Title.Split('-')[0]
                            };
                            Action<GalaSoft.MvvmLight.Messaging.NotificationMessage> action = null;
                            action = (n) =>
                            {
                                if (m.Message == n.Sender)
                                {
                                    form.Close();

                                    var vm = n.Sender as SupportRequestViewModel;

                                    if (n.Notification == "OkButtonClicked")
                                    {
                                        if (vm.IsDirty == true)
                                            m.Execute(vm);
                                    }
                                    else if (n.Notification == "CancelButtonClicked")
                                    {
                                    }
                                    else
                                    {
                                        throw new NotSupportedException();
                                    }
                                }
                            };
                            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, action);
                            form.ShowDialog();
                            Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, action);
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }
                    });

                    // Opens the sign-in dialog on "OpenWindow". Its handling differs from the
                    // other dialogs in two ways.
                    Messenger.Default.Register<NotificationMessageActionWithObject<SignInViewModel>>(this, (m) =>
                    {
                        if (m.Notification == "OpenWindow")
                        {
                            var form = new SignInView()
                            {
                                DataContext = m.Message,
                                Style = this.Style,
                                Icon = this.Icon,
                                Owner = this,
                                Title = this.Title.Split('-')[0]
                            };
                            Action<GalaSoft.MvvmLight.Messaging.NotificationMessage> action = null;
                            action = (n) =>
                            {
                                if (m.Message == n.Sender)
                                {
                                    form.Close();

                                    var vm = n.Sender as SignInViewModel;

                                    // Unlike the registration and support dialogs, OK runs the
                                    // callback without checking IsDirty.
                                    if (n.Notification == "OkButtonClicked")
                                    {
                                        m.Execute(vm);
                                    }
                                    else if (n.Notification == "CancelButtonClicked")
                                    {
                                    }
                                    else if (n.Notification == "RegistrationButtonClicked")
                                    {
                                        // The form is already closed at this point, so the main
                                        // view model's Registration command runs after sign-in has
                                        // gone. If the command cannot execute,
                                        // NotSupportedException is thrown.
                                        if (_vm.Registration.CanExecute(null) == true)
                                            _vm.Registration.Execute(null);
                                        else
                                            throw new NotSupportedException();
                                    }
                                    else if (n.Notification == "ForgetPasswordButtonClicked")
                                    {
                                        // Same rule for the ForgetPassword command: it runs after
                                        // the sign-in form has closed, or throws
                                        // NotSupportedException if it cannot execute.
                                        if (_vm.ForgetPassword.CanExecute(null) == true)
                                            _vm.ForgetPassword.Execute(null);
                                        else
                                            throw new NotSupportedException();
                                    }
                                    else
                                    {
                                        throw new NotSupportedException();
                                    }
                                }
                            };
                            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, action);
                            form.ShowDialog();
                            Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, action);
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }
                    });

                    // Forgot-password dialog: any notification from its view model only closes the
                    // form, and the message's callback is never executed.
                    Messenger.Default.Register<NotificationMessageActionWithObject<ForgetPasswordViewModel>>(this, (m) =>
                    {
                        if (m.Notification == "OpenWindow")
                        {
                            var form = new ForgetPasswordView()
                            {
                                DataContext = m.Message,
                                Style = this.Style,
                                Icon = this.Icon,
                                Owner = this,
                                Title = this.Title.Split('-')[0]
                            };
                            Action<GalaSoft.MvvmLight.Messaging.NotificationMessage> action = null;
                            action = (n) =>
                            {
                                if (m.Message == n.Sender)
                                {
                                    form.Close();
                                }
                            };
                            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, action);
                            form.ShowDialog();
                            Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, action);
                        }
                        else
                            throw new NotSupportedException();
                    });

                    // Shows a web page in one shared tab. The pair's Key becomes the tab header
                    // and its Value becomes the browser address.
                    Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage<KeyValuePair<string, string>>>(this, (m) =>
                    {
                        if (m.Notification == "OpenWebSite")
                        {
                            TabItem item = null;
                            // Peek if it already exists the tab page
                            foreach (var i in this.TabControlMain.Items)
                            {
                                // Skips tabs whose Name is empty or differs, so only the first tab
                                // named "WebSitesTab" is reused.
                                if (string.IsNullOrEmpty((i as TabItem).Name) == true || (i as TabItem).Name != "WebSitesTab")
                                    continue;
                                item = i as TabItem;
                                break;
                            }

                            if (item == null)
                            {
                                // Add new tab page
                                item = new CloseableTabItem()
                                {
                                    Name = "WebSitesTab",
                                    Padding = new Thickness(50, 0, 50, 0),
                                    FontSize = 13.5,
                                    Content = new WebBrowserControl()
                                    {
                                        IsAddressBarVisible = false
                                    }
                                };
                                // Listens on the window for CloseTabEvent bubbling up from any
                                // CloseableTabItem and removes that tab from its parent
                                // TabControl. A handler is added each time a new web tab is
                                // created.
                                this.AddHandler(CloseableTabItem.CloseTabEvent, new RoutedEventHandler((sender, args) =>
                                {
                                    var tabItem = args.Source as TabItem;
                                    if (tabItem == null)
                                        return;
                                    var tabControl = tabItem.Parent as TabControl;
                                    if (tabControl != null)
                                        tabControl.Items.Remove(tabItem);
                                }
                                ));
                                (this.TabControlMain as TabControl).Items.Add(item);
                            }

                            // For a pair with Key "Help", the tab header becomes "Help", the
                            // browser is pointed at the pair's Value, and selecting the tab brings
                            // it to the front.
                            item.Header = m.Content.Key;
                            var webBrowserControl = item.Content as WebBrowserControl;
                            webBrowserControl.Address = m.Content.Value;
                            item.IsSelected = true;
                        }
                        else
                            throw new NotSupportedException();
                    });
                }
                catch (Exception exc)
                {
                    // Reports any exception raised during setup, prefixed with "2. "; exceptions
                    // thrown later inside the message handlers are not caught here.
                    MessageBox.Show("2. " + exc.Message);
                }
            };
        }

        /// <summary>
        /// Runs on the first visibility change of Cache after the hook is attached. It blocks the
        /// UI thread for 500 ms, then detaches itself, so it runs only once.
        /// </summary>
        private void Cache_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Thread.Sleep(500);
            this.Cache.IsVisibleChanged -= Cache_IsVisibleChanged;
        }

        #endregion
    }
}
