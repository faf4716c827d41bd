/*
 * Wires the main window to its view model once the window has loaded, then reacts to view-model
 * messages. The Loaded handler gets the view model from the locator in DataContext and passes it
 * the recent-file list. It also selects the device tab when devices connect, and registers
 * messenger handlers that open modal dialogs (registration, support, sign-in, forgot password) or
 * a reusable browser tab. Each dialog handler listens for NotificationMessage only while the
 * dialog is shown. When the dialog's own view model sends one, the handler closes the form and
 * acts on the reported button. Exceptions raised while the Loaded handler runs are shown in a
 * message box.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using Serilog;

using ICSharpCode.SharpZipLib.Zip;

using GalaSoft.MvvmLight.Messaging;
using CalreTec.Exceptions;
using CalreTec.FirmwareUpgrader;

using CalreTec.Extensions;

using CalreTec.Mvvm.Messenger;
using CalreTec.FirmwareUpgrader.Configuration;
using CalreTec.WPF.Controls;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;

namespace MeldeDex
{
	public partial class MainWindow_Home : Window
	{
		/// <summary>
		/// Stays null until Loaded runs, and every handler registered below reads it.
		/// </summary>
		ViewModel.MainViewModelBase _vm;

		public MainWindow_Home()
		{
			this.InitializeComponent();

			// All wiring happens here rather than in the constructor, so nothing is registered
			// until the window has loaded.
			this.Loaded += async (s, a) =>
			{
				try
				{
					// The "as" cast yields null for any other DataContext type; the next line then
					// throws NullReferenceException, which the catch below reports.
					ViewModel.ViewModelLocator locator = this.DataContext as ViewModel.ViewModelLocator;

					_vm = locator.Main;
					_vm.RecentFileList = RecentFileList;

					// The one-shot visibility handler is attached only when the view model is not
					// already busy, and the busy flag is held around the attach.
					if (!_vm.IsBusy)
					{
						await _vm.SetIsBusy(true);
						this.Cache.IsVisibleChanged += Cache_IsVisibleChanged;
						await _vm.SetIsBusy(false);
					}

					// Only a change to true switches tabs; a disconnect leaves the current tab
					// selected.
					_vm.PropertyChanged += (object sender, PropertyChangedEventArgs args) =>
					{
						if (args.PropertyName == nameof(_vm.IsDevicesConnected))
						{
							if (_vm.IsDevicesConnected)
							{
								if (!this.TabItemDevice.IsSelected)
								{
									this.TabItemDevice.IsSelected = true;
								}
							}
						}
					};

					// These messages use the MainWindow token, so string messages sent without
					// that token never reach this handler. An unrecognised string throws
					// NotImplementedException back into the sender's Send call.
					Messenger.Default.Register<string>(
						this,
						ViewModel.MessengerToken.MainWindow,
						(string p) =>
						{
							if (p == "Select device manager tab page")
							{
							}
							else if (p == "Select configuration tab page")
							{
								return;
							}
							else if (p == "Restore main window")
							{
								// The message may come from a non-UI thread, while WindowState
								// must be set on the dispatcher thread. Dispatcher.Invoke marshals
								// the same work there and blocks the sender until it is done.
								if (this.Dispatcher.CheckAccess())
								{
									if (this.WindowState == WindowState.Minimized)
										this.WindowState = WindowState.Normal;

									// Forces the program/cancel command to re-query CanExecute so
									// bound buttons refresh after the restore.
									_vm.ProgramOrCancel.RaiseCanExecuteChanged();
								}
								else
								{
									this.Dispatcher.Invoke(() =>
									{
										if (this.WindowState == WindowState.Minimized)
											this.WindowState = WindowState.Normal;

										_vm.ProgramOrCancel.RaiseCanExecuteChanged();
									});
								}
							}
							else
							{
								throw new NotImplementedException();
							}
						});

					// Opens the registration form as a modal child that shares this window's style
					// and icon.
					Messenger.Default.Register<NotificationMessageActionWithObject<ViewModel.RegistrationFormViewModel>>(
						this,
						(NotificationMessageActionWithObject<ViewModel.RegistrationFormViewModel> m) =>
						{
							if (m.Notification == "OpenRegistrationWindow")
							{
								// The title keeps only the text before the first hyphen, e.g. "App
								// - Home" becomes "App " with its trailing space.
								View.RegistrationWindow form = new View.RegistrationWindow
								{
									DataContext = m.Message,
									Style = this.Style,
									Icon = this.Icon,
									Owner = this,
									Title = this.Title.Split('-')[0],
								};

								// The reference comparison against m.Message ignores notifications
								// from any other view model instance.
								Action<GalaSoft.MvvmLight.Messaging.NotificationMessage> handler = (GalaSoft.MvvmLight.Messaging.NotificationMessage n) =>
								{
									if (m.Message == n.Sender)
									{
										form.Close();

										ViewModel.RegistrationFormViewModel vm = (ViewModel.RegistrationFormViewModel)n.Sender;

										switch (n.Notification)
										{
											case "OkButtonClicked":
												// The caller's callback runs only when the form's
												// data was changed; an unchanged OK acts like
												// Cancel.
												if (vm.IsDirty)
													m.Execute(vm);
												break;
											case "CancelButtonClicked":
												break;
											default:
												throw new NotSupportedException();
										}
									}
								};

								// ShowDialog blocks until the form closes, so the handler is live
								// only while the dialog is open. The Unregister afterwards removes
								// just this action.
								Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, handler);
								form.ShowDialog();
								Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, handler);
							}
							else
							{
								throw new NotSupportedException();
							}
						});

					// The support request dialog follows the same flow as registration: close on
					// notification, and call back on OK only if dirty.
					Messenger.Default.Register<NotificationMessageActionWithObject<ViewModel.SupportRequestViewModel>>(
						this,
						(NotificationMessageActionWithObject<ViewModel.SupportRequestViewModel> m) =>
						{
							if (m.Notification == "OpenSupportWindow")
							{
								View.SupportRequestView form = new View.SupportRequestView
								{
									DataContext = m.Message,
									Style = this.Style,
									Icon = this.Icon,
									Owner = this,
									Title = this.Title.Split('-')[0],
								};

								Action<GalaSoft.MvvmLight.Messaging.NotificationMessage> handler = (GalaSoft.MvvmLight.Messaging.NotificationMessage n) =>
								{
									if (m.Message == n.Sender)
									{
										form.Close();
										ViewModel.SupportRequestViewModel vm = (ViewModel.SupportRequestViewModel)n.Sender;

										switch (n.Notification)
										{
											case "OkButtonClicked":
												if (vm.IsDirty)
													m.Execute(vm);
												break;
											case "CancelButtonClicked":
												break;
											default:
												throw new NotSupportedException();
										}
									}
								};

								Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, handler);
								form.ShowDialog();
								Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, handler);
							}
							else
							{
								throw new NotSupportedException();
							}
						});
				
					// Unlike the other dialogs, OK here always runs the callback, with no IsDirty
					// check.
					Messenger.Default.Register<NotificationMessageActionWithObject<ViewModel.SignInViewModel>>(
						this,
						(NotificationMessageActionWithObject<ViewModel.SignInViewModel> m) =>
						{
							if (m.Notification == "OpenWindow")
							{
								View.SignInView form = new View.SignInView
								{
									DataContext = m.Message,
									Style = this.Style,
									Icon = this.Icon,
									Owner = this,
									Title = this.Title.Split('-')[0],
								};

								Action<GalaSoft.MvvmLight.Messaging.NotificationMessage> handler = (GalaSoft.MvvmLight.Messaging.NotificationMessage n) =>
								{
									if (m.Message == n.Sender)
									{
										form.Close();

										ViewModel.SignInViewModel vm = (ViewModel.SignInViewModel)n.Sender;

										switch (n.Notification)
										{
											case "OkButtonClicked":
												m.Execute(vm);
												break;
											case "CancelButtonClicked":
												break;
											case "RegistrationButtonClicked":
												{
													// The sign-in form has already been closed before
													// the registration command runs. If the command
													// cannot execute, NotSupportedException is thrown.
													ICommand registration = _vm.Registration;

													if (registration.CanExecute(null))
														registration.Execute(null);
													else
														throw new NotSupportedException();

													break;
												}
											case "ForgetPasswordButtonClicked":
												{
													ICommand forgetPassword = _vm.ForgetPassword;

													if (forgetPassword.CanExecute(null))
														forgetPassword.Execute(null);
													else
														throw new NotSupportedException();

													break;
												}
											default:
												throw new NotSupportedException();
										}
									}
								};

								Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, handler);

								form.ShowDialog();

								Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, handler);
							}
							else
							{
								throw new NotSupportedException();
							}
						});

					Messenger.Default.Register<NotificationMessageActionWithObject<ViewModel.ForgetPasswordViewModel>>(
						this,
						(NotificationMessageActionWithObject<ViewModel.ForgetPasswordViewModel> m) =>
						{
							if (m.Notification == "OpenWindow")
							{
								View.ForgetPasswordView form = new View.ForgetPasswordView
								{
									DataContext = m.Message,
									Style = this.Style,
									Icon = this.Icon,
									Owner = this,
									Title = this.Title.Split('-')[0],
								};

								// Any notification from this view model just closes the form; no
								// callback is executed and the button name is not inspected.
								Action<GalaSoft.MvvmLight.Messaging.NotificationMessage> handler = (GalaSoft.MvvmLight.Messaging.NotificationMessage n) =>
								{
									if (m.Message == n.Sender)
									{
										form.Close();
									}
								};

								Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, handler);
								form.ShowDialog();
								Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, handler);
							}
							else
								throw new NotSupportedException();
						});

					// The message's Key becomes the tab header and its Value the browser address.
					GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage<KeyValuePair<string, string>>>(
						this,
						(GalaSoft.MvvmLight.Messaging.NotificationMessage<KeyValuePair<string, string>> m) =>
						{
							if (m.Notification == "OpenWebSite")
							{
								TabItem tabItem = null;
								// A single tab named "WebSitesTab" is reused, so later sites
								// replace the page in that tab instead of adding tabs.
								foreach (TabItem tbi in this.TabControlMain.Items)
								{
									if (string.IsNullOrEmpty(tbi.Name) == false
										&& tbi.Name == "WebSitesTab")
									{
										tabItem = tbi;
										break;
									}
								}

								if(tabItem == null)
								{
									tabItem = new CloseableTabItem()
									{
										Name = "WebSitesTab",
										Padding = new Thickness(50, 0, 50, 0),
										FontSize = 13.5,
										Content = new WebBrowserControl()
									};

									((WebBrowserControl)tabItem.Content).IsAddressBarVisible = false;

									// Attached at window level, this catches the CloseTabEvent
									// routed up from the tab and removes the tab from its
									// TabControl. Sources that are not TabItems are ignored.
									RoutedEventHandler handler = (sender, args) =>
									{
										if (!(args.Source is System.Windows.Controls.TabItem tbi))
											return;

										if (tbi.Parent is TabControl parent)
											parent.Items.Remove(tbi);
									};

									AddHandler(CloseableTabItem.CloseTabEvent, handler);

									this.TabControlMain.Items.Add(tabItem);
								}

								// Header and address are set on every message, whether the tab was
								// just created or reused.
								tabItem.Header = m.Content.Key;

								WebBrowserControl wbrCtrl = (WebBrowserControl)tabItem.Content;
								wbrCtrl.Address = m.Content.Value;
								tabItem.IsSelected = true;
							}
							else
								throw new NotSupportedException();
						});
				}
				catch (Exception exc)
				{
					// Only exceptions thrown during this setup reach here; exceptions from the
					// messenger callbacks surface later, outside this try.
					MessageBox.Show("2. " + exc.Message);
				}
			};
		}

		/// <summary>
		/// Runs once: on the first visibility change it blocks the UI thread for 500 ms, then
		/// detaches itself so later changes do not pause.
		/// </summary>
		private void Cache_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			Thread.Sleep(500);
			this.Cache.IsVisibleChanged -= this.Cache_IsVisibleChanged;
		}
	}
}
