/*
 * Presents one program element for editing. It mirrors the element's action list as
 * ProgramActionViewModel wrappers, keeps the validation children in step, and rolls action changes
 * into its own IsDirty, which the parent configuration watches. Commands add a placeholder action,
 * remove the element from its parent, pick an input file, and open or close the actions window;
 * the window requests go out as messages on the configuration view's token. A messenger
 * subscription lets an action wrapper swap its action: the old action is replaced in the model
 * list and arrives back here as a Replace change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using CalreTec.Actions;
using CalreTec.Logging.ContextData;
using CalreTec.FirmwareUpgrader;
using CalreTec.WPF;
using CalreTec.WPF.Validation;
using MeldeDex.View;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MvvmValidation;
using Microsoft.Extensions.Logging;

namespace MeldeDex.ViewModel
{
    public class ProgramElementViewModel : ValidatableViewModelBase
    {
        public const string IsDirtyPropertyName = "IsDirty";
        private readonly ILogger<ProgramElementViewModel> _logger;
        bool _isDirty;
        RelayCommand _addNewAction;
        RelayCommand _remove;
        RelayCommand _browseFile;
        RelayCommand _openActionsWindow;
        RelayCommand _closeActionsWindow;
        public const string ConfigurationFilePathPropertyName = "ConfigurationFilePath";

        public ProgramElement Model { get; }
        public ProgramConfigurationViewModel Parent
        {
            get; set;
        }
        public ObservableCollection<ProgramActionViewModel> Actions { get; }

        public ListCollectionView ActionsView { get; }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty == value) return;
                _isDirty = value;
                // Clearing cascades to every action wrapper; marking dirty does not touch them.
                if (!_isDirty)
                {
                    foreach (ProgramActionViewModel i in Actions)
                        i.IsDirty = false;
                }

                RaisePropertyChanged(IsDirtyPropertyName);
            }
        }

        public ProgramElementViewModel(ProgramElement model, ProgramConfigurationViewModel parent)
        {
            IsDirty = false;
            Model = model;
            Model.PropertyChanged += Model_PropertyChanged;
            // Handlers are attached before existing actions are wrapped, and ToArray copies the
            // list first, so the loop below is not affected by changes to it.
            Model.Actions.CollectionChanged += ModelActions_CollectionChanged;
            Parent = parent;
            Actions = new ObservableCollection<ProgramActionViewModel>();
            ActionsView = new ListCollectionView(Actions);

            // The element model is a validation child alongside each action model added below.
            Validator.AddChildValidatable(Model);

            foreach (ArgumentsActionBase p in Model.Actions.ToArray())
                OnProgramActionAdded(p);
            // Wrapping the existing actions marks the element dirty, so the flag is reset here and
            // a freshly loaded element starts clean.
            IsDirty = false;

            // Every element receives messages from every ProgramActionViewModel. The IndexOf check
            // makes only the element that holds the old action react, and assigning by index
            // produces the Replace change handled below.
            Messenger.Default.Register<PropertyChangedMessage<ArgumentsActionBase>>(this, message =>
            {
                if (message.Sender is ProgramActionViewModel)
                {
                    int idx = Model.Actions.IndexOf(message.OldValue);
                    if (idx != -1)
                        Model.Actions[idx] = message.NewValue;
                }
            });
        }

        void ModelActions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add and Remove go item by item, and Reset drains all wrappers. A single-item Replace
            // at one index swaps the validation child; a multi-item or moving Replace, and any
            // other action, throws.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                    OnProgramActionAdded(item as ArgumentsActionBase);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                    OnProgramActionRemoved(item as ArgumentsActionBase);
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                while (Actions.Count > 0)
                    OnProgramActionRemoved(Actions[0].Model);
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                if (e.OldStartingIndex == e.NewStartingIndex)
                {
                    if (e.NewItems.Count > 1 || e.OldItems.Count > 1)
                    {
                        throw new NotImplementedException();
                    }
                    // No wrapper is created or removed here: in the messenger path the wrapper
                    // already holds the new action, so only the validation child changes.
                    ArgumentsActionBase action;
                    action = (ArgumentsActionBase)e.OldItems[0];
                    Validator.RemoveChildValidatable(action);
                    action = (ArgumentsActionBase)e.NewItems[0];
                    Validator.AddChildValidatable(action);

                    IsDirty = true;
                    return;
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
            else
            {
                throw new NotImplementedException();
            }

        }

        void OnProgramActionAdded(ArgumentsActionBase item)
        {
            // Wraps the action and makes it the view's current item.
            ProgramActionViewModel element = new ProgramActionViewModel(item, this);
            Actions.Add(element);
            ActionsView.MoveCurrentTo(element);

            // Only a wrapper turning dirty is passed up; a wrapper becoming clean does not clear
            // this element.
            element.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == IsDirtyPropertyName)
                    if (element.IsDirty)
                        IsDirty = true;
            };

            // The action model, not its wrapper, is registered with the validator, matching the
            // removal below.
            Validator.AddChildValidatable(element.Model);
            IsDirty = true;
        }

        void OnProgramActionRemoved(ArgumentsActionBase item)
        {
            // First throws if no wrapper holds this action.
            var pevm = Actions.First(p => p.Model == item);
            Actions.Remove(pevm);
            Validator.RemoveChildValidatable(pevm.Model);
            IsDirty = true;
        }

        void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only InputObject, Name or Actions changes mark the element dirty; other model
            // properties are ignored.
            if (e.PropertyName == nameof(Model.InputObject)
            ||  e.PropertyName == nameof(Model.Name)
            ||  e.PropertyName == nameof(Model.Actions))
            {
                IsDirty = true;
            }
        }

        public RelayCommand AddNewAction
        {
            get
            {
                return _addNewAction ?? (_addNewAction = new RelayCommand(() => 
                {
                    // New actions start as an ArgumentActionNone made by the factory; the
                    // collection handler then wraps it.
                    ArgumentsActionBase newAction = ProgramConfiguration.ActionFactory.CreateNew(typeof(ArgumentActionNone));
                    Model.Actions.Add(newAction);
                }));
            }
        }

        public RelayCommand Remove
        {
            get
            {
                // Changes the parent model's list only; the parent configuration's handler removes
                // this view model.
                return _remove ?? (_remove = new RelayCommand(() => Parent.Model.ProgramElements.Remove(Model)));
            }
        }

        public RelayCommand BrowseFile
        {
            get
            {
                return _browseFile ?? (_browseFile = new RelayCommand(() =>
                {
                    // Uses the parent's dialog service with a fixed filter for .out, .bin and .txt
                    // files; a null result leaves InputObject unchanged.
                    string res = Parent.DialogServices.OpenFileDialog("All supported files (*.out, *.bin, *.txt)|*.out;*.bin;*.txt");
                    if (res!=null)
                        Model.InputObject = res;
                }));
            }
        }

        public RelayCommand OpenActionsWindow
        {
            get
            {
                // CanExecute treats a null IsValid as valid, so validation runs again on execute
                // and only the first error is shown.
                return _openActionsWindow ?? (_openActionsWindow = new RelayCommand(() =>
                {
                    ValidationResult validationResult = ValidateSync();
                    if (!validationResult.IsValid)
                    {
                        DialogServices.ShowError(validationResult.ErrorList[0]);
                    }
                    else
                    {
                        // The window binds to this element.
                        var programActionsView = new ProgramActionsView
                        {
                            DataContext = this,
                            Title = Model.Name
                        };
                        // The view is created here and sent on the ProgramConfigurationView token
                        // for a listener to show.
                        Messenger.Default.Send(programActionsView, MessengerToken.ProgramConfigurationView);
                    }
                },
                () => Model.IsValid ?? true));
            }
        }

        public RelayCommand CloseActionsWindow
        {
            get
            {
                return _closeActionsWindow ?? (_closeActionsWindow = new RelayCommand(() =>
                {
                    // No close message is sent while validation fails.
                    if (ValidateSync().IsValid)
                    {
                        Messenger.Default.Send("Close ProgramActionsView", MessengerToken.ProgramConfigurationView);
                    }
                }));
            }
        }

        /// <summary>
        /// Set by the parent configuration; OpenActionsWindow uses this one, while BrowseFile goes
        /// through Parent.DialogServices.
        /// </summary>
        public IDialogService DialogServices { get; set; }

        public static string ConfigurationFilePath
        {
            get { return ProgramElement.ConfigurationFilePath; }
            set
            {
                // Writing keeps the static paths on ProgramElement and ArgumentsActionBase equal;
                // reading returns only ProgramElement's.
                if (ProgramElement.ConfigurationFilePath == value) return;

                ProgramElement.ConfigurationFilePath = value;
                ArgumentsActionBase.ConfigurationFilePath = value;
            }
        }
    }
}
