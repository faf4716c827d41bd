/*
 * Presents a program configuration for editing. It mirrors the model's program elements as element
 * view models, exposes a view for current-item tracking, registers each element with the
 * validator, and rolls their dirty state into one IsDirty flag. The mirror follows the model's
 * element list through its CollectionChanged event, so commands change only the model and the view
 * models follow. Clearing IsDirty cascades to every element and, through them, to every action,
 * while any element turning dirty marks the configuration dirty.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;
using CalreTec.Logging.ContextData;
using CalreTec.FirmwareUpgrader;
using CalreTec.WPF;
using CalreTec.WPF.Localization;
using CalreTec.WPF.Validation;
using MeldeDex.View;
using GalaSoft.MvvmLight.Command;
using Microsoft.Extensions.Logging;

namespace MeldeDex.ViewModel
{
    /// <summary>
    /// This class contains properties that the Configuration View can data bind to.
    /// </summary>
    public class ProgramConfigurationViewModel : ValidatableViewModelBase
    {
        public const string ModelPropertyName = "Model";
        public const string IsDirtyPropertyName = "IsDirty";
        private readonly ILogger<ProgramConfigurationViewModel> _logger;

        private IDialogService _dialogServices;
        bool _isDirty;
        IProgramConfiguration _model;
        RelayCommand _addNewProgramElement;

        public IDialogService DialogServices
        {
            get { return _dialogServices; }
            set
            {
                // Pushes the service to existing elements; elements added later get it in
                // OnProgramElementAdded.
                _dialogServices = value;
                foreach (ProgramElementViewModel p in ProgramElements)
                    p.DialogServices = _dialogServices;
            }
        }
        public ObservableCollection<ProgramElementViewModel> ProgramElements { get; private set; }

        public ListCollectionView ProgramElementsView { get; private set; }

        public IProgramConfiguration Model
        {
            get { return _model; }
            set
            {
                if (_model == value) return;
                _model = value;

                // A new model gets fresh collections instead of clearing the old ones; these two
                // properties raise no change notification of their own.
                ProgramElements = new ObservableCollection<ProgramElementViewModel>();
                ProgramElementsView = new ListCollectionView(ProgramElements);
                foreach (var progEl in Model.ProgramElements)
                {
                    var progElVm = new ProgramElementViewModel(progEl,this);
                    ProgramElements.Add(progElVm);
                    progElVm.PropertyChanged += ProgramElement_PropertyChanged;
                    Validator.AddChildValidatable(progElVm);
                }
                // From here on, adds and removes on the model's list are mirrored by
                // ProgramElements_CollectionChanged.
                Model.ProgramElements.CollectionChanged += ProgramElements_CollectionChanged;

                
                RaisePropertyChanged(ModelPropertyName);
            }
        }


        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty == value) return;
                _isDirty = value;
                // Only clearing cascades to the children; marking dirty leaves them as they are.
                if (!_isDirty)
                {
                    foreach (ProgramElementViewModel i in ProgramElements)
                        i.IsDirty = false;
                }

                RaisePropertyChanged(IsDirtyPropertyName);
            }
        }

        // Constructor
        public ProgramConfigurationViewModel(IProgramConfiguration model)
        {
            IsDirty = false;
            Model = model;
            // Any property change on the configuration model itself marks the configuration dirty.
            Model.PropertyChanged += (s, e) =>
            {
                IsDirty = true;
            };
        }

        void ProgramElements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add and Remove are forwarded item by item, and Reset removes every element view
            // model. Any other action, such as Move or Replace, ends in an exception.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                    OnProgramElementAdded(item as ProgramElement);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                    OnProgramElementRemoved(item as ProgramElement);
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset supplies no OldItems, so the loop drains the mirror by repeatedly removing
                // the first wrapper's model.
                while (ProgramElements.Count> 0)
                    OnProgramElementRemoved(ProgramElements[0].Model);
           }
            else
            {
                var ctxtInp = e.Action;
                var ctxt = new ContextData(request: ctxtInp);
                _logger.LogError("Action {@ContextData} is not  defined", ctxt);
                throw new NotImplementedException();
            }
        }

        void OnProgramElementAdded(ProgramElement item)
        {
            ProgramElementViewModel newPE = new ProgramElementViewModel(item, this){ DialogServices = _dialogServices };
            ProgramElements.Add(newPE);
            newPE.PropertyChanged += ProgramElement_PropertyChanged;
            // Makes the new element the view's current item, so a bound list selects it.
            ProgramElementsView.MoveCurrentTo(newPE);
            Validator.AddChildValidatable(newPE);
            IsDirty = true;
        }

        // Only a change to dirty goes up to the configuration; an element becoming clean does not
        // clear it.
        void ProgramElement_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ProgramElementViewModel.IsDirtyPropertyName && ((ProgramElementViewModel)sender).IsDirty)
                IsDirty = true;
        }

        void OnProgramElementRemoved(ProgramElement item)
        {
            // First throws InvalidOperationException if no wrapper holds this model, so every
            // removed model must already be mirrored.
            var res = ProgramElements.First(p => p.Model == item);
            ProgramElements.Remove(res);
            Validator.RemoveChildValidatable(res);
            IsDirty = true;
        }

        public RelayCommand AddNewProgramElement
        {
            get
            {
                // Adds only to the model; the collection handler then creates the view model and
                // marks the configuration dirty.
                return _addNewProgramElement ?? (_addNewProgramElement = new RelayCommand(() => Model.ProgramElements.Add(new ProgramElement())));
            }
        }
    }
}
