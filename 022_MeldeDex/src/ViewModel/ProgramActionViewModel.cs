/*
 * Wraps one program action for editing, tracks whether it has changed, and offers a command that
 * removes it from its parent element. Any property change on the wrapped action marks the wrapper
 * dirty, and the parent element watches that flag. Replacing the action through Model broadcasts a
 * change message carrying the old and new values, which the parent element uses to swap the action
 * in its model list.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader;
using CalreTec.WPF.Validation;

namespace MeldeDex.ViewModel
{
    public class ProgramActionViewModel : ValidatableViewModelBase
    {
        public const string ModelPropertyName = "Model";
        public const string IsDirtyPropertyName = "IsDirty";
        public const string ConfigurationFilePathPropertyName = "ConfigurationFilePath";

        bool _isDirty;
        ArgumentsActionBase _model;
        RelayCommand _remove;

        public ArgumentsActionBase Model
        {
            get { return _model; }
            set
            {
                if (_model == value) return;

                ArgumentsActionBase oldValue = _model;
                _model = value;

                // Any property change on the new action marks this wrapper dirty.
                _model.PropertyChanged += (s, e) => IsDirty = true;

                // Only a replacement of an existing action is broadcast with old and new values
                // through the MvvmLight messenger; the first assignment just notifies bindings.
                if (oldValue != null)
                    RaisePropertyChanged(ModelPropertyName, oldValue, value, true);
                else
                    RaisePropertyChanged(ModelPropertyName);

                IsDirty = true;
            }
        }

        public ProgramElementViewModel Parent { get; }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty == value) return;

                _isDirty = value;

                RaisePropertyChanged(IsDirtyPropertyName);
            }
        }

        /// <summary>
        /// Static pass-through to ArgumentsActionBase, so the value is shared by every action
        /// rather than held per wrapper.
        /// </summary>
        public static string ConfigurationFilePath
        {
            get { return ArgumentsActionBase.ConfigurationFilePath; }
            set
            {
                if (ArgumentsActionBase.ConfigurationFilePath == value) return;

                ArgumentsActionBase.ConfigurationFilePath = value;
            }
        }

        public ProgramActionViewModel(ArgumentsActionBase model, ProgramElementViewModel parent)
        {
            IsDirty = false;
            Parent = parent;
            _model = model;
            _model.PropertyChanged += (s, e) =>
            {
                IsDirty = true;
            };
            if (IsDirty)
                IsDirty = true;
        }

        public RelayCommand Remove
        {
            get
            {
                // Changes the parent's model list only; the parent's collection handler then drops
                // this wrapper.
                return _remove ?? (_remove = new RelayCommand(() => Parent.Model.Actions.Remove(Model)));
            }
        }
    }
}
