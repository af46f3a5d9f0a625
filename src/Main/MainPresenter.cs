/*
 * Acts as the main window's presenter on top of MainController. It routes WPF command events and
 * RelayCommand bindings to base-class operations or to the shared ConnectionPresenter singleton,
 * and republishes the PLC configuration after a project is created or opened. The constructor
 * listens to the application context and to the connection device controller. It relays their
 * changes as property notifications and keeps the list of CPU view models and the selected device
 * in sync. It also handles the help lookup, the copy, cut and paste fan-out, and the undo/redo
 * suspension rules, and it arms a one-shot timer that forces the application closed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using System.Windows.Input;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.Main;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleProgramWorkspace;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleStartupPage;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Common;
using JaldeMex.Automation.SoMachineBasic.Common.CommonHelper;
using JaldeMex.Automation.SoMachineBasic.Entities;
using JaldeMex.Automation.SoMachineBasic.Business.Common;
using JaldeMex.Automation.SoMachineBasic.Common.CommonResources;
using JaldeMex.Automation.SoMachineBasic.Business.Helpers;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleHardwareTree;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.ProjectEntities;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events.HardwareTree;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.SharedPresenters;
using JaldeMex.Automation.SoMachineBasic.Common.CommonCore.CopyService;
using JaldeMex.Automation.SoMachineBasic.Business.Services.Program;
using System.Globalization;
using Microsoft.Practices.ServiceLocation;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning.Connection.ViewModel;
using JaldeMex.Automation.SoMachineBasic.Common.CommonCore.UndoRedo;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.DeviceEntities;
using JaldeMex.Automation.SoMachineBasic.Common.CommonCore.Log;
using System.ComponentModel;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Main
{
    public class MainPresenter : MainController, IBasePresenter
    {
        /// <summary>
        /// Resolved once in the constructor and used for the full-screen and rung-information
        /// toggles. The undo/redo helpers resolve their own instance from the service locator on
        /// every call instead.
        /// </summary>
        private readonly IProgramWorkspaceController _programWorkspaceController;
        /// <summary>
        /// One-shot timer armed by StartCloseTimer. Its interval is CONNECTIONCLOSINGTIMEOUT, and
        /// its Tick handler detaches itself before force-closing.
        /// </summary>
        private readonly DispatcherTimer _closingTimer;
        /// <summary>
        /// Selection whose PropertyChanged this presenter currently listens to. It is kept apart
        /// from _selectedDevice because the simulator can be selected without being tracked here.
        /// </summary>
        private ConnectedCpuViewModel _savedSelected;
        private ConnectedCpuViewModel SavedSelected
        {
            get
            {
                return _savedSelected;
            }
            set
            {
                // Detach from the previous selection first so that a replaced device no longer
                // raises SelectedDevice notifications on this presenter.
                if (_savedSelected != null)
                    _savedSelected.PropertyChanged -= SelectedDevicePropertyChanged;

                //  The simu device stays always up at the second position so we do NOT use it (as it adds entry only when activated)
                // Reference comparison against the simulator view model. Choosing the simulator
                // clears the saved selection, so its PropertyChanged events are never observed
                // here.
                if (value != ConnectionPresenter.Instance.SimulatorCpuViewModel)
                    _savedSelected = value;
                else
                    _savedSelected = null;

                // Subscribe only after the assignment so that the handler is attached to exactly
                // the instance now stored. A null or simulator selection attaches nothing.
                if (_savedSelected != null)
                    _savedSelected.PropertyChanged += SelectedDevicePropertyChanged;
            }
        }

        /// <summary>
        /// Wiring order matters: ConnectedCpuViewModels is created before the first
        /// UpdateCpuViewModels call, because that method clears and refills the collection in
        /// place.
        /// </summary>
        public MainPresenter()
        {
            _programWorkspaceController = ServiceLocator.Current.GetInstance<IProgramWorkspaceController>();
            
            // Maps context property names to this presenter's property names. IsSimuLaunched is
            // re-raised as IsSimulatorLaunched, and an IsConnected change also re-evaluates
            // undo/redo suspension before the view is notified.
            ApplicationContext.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "IsConnected")
                {
                    ManagingUndoRedo();
                    RaisePropertyChanged("IsConnected");
                }
                else if (e.PropertyName == "IsSimuLaunched")
                {
                    RaisePropertyChanged("IsSimulatorLaunched");
                }
                else if (e.PropertyName == "IsValidationButtonEnabled")
                {
                    RaisePropertyChanged("IsValidationButtonEnabled");
                }
            };

            // Registers this presenter as the connection presenter's main controller, so that both
            // directions between the two objects are linked before any device events are handled.
            ConnectionPresenter.Instance.MainController = this;
            ConnectionPresenter.Instance.ConnectionDevicesController.PropertyChanged += (s, e) =>
                                                                                            {
                                                                                                if (e.PropertyName == "SelectedDevice")//Appel synchrone classique
                                                                                                {
                                                                                                    // The saved value drives the property-change
                                                                                                    // subscription, while SelectedDevice is set from the
                                                                                                    // controller so the simulator can be shown selected too.
                                                                                                    SavedSelected = ConnectionPresenter.Instance.ConnectionDevicesController.SelectedDevice;
                                                                                                    SelectedDevice = ConnectionPresenter.Instance.ConnectionDevicesController.SelectedDevice;//Je l'expose tel quel pour que la vue puisse aller récupérer la version actualisee dans la liste des devices que j'offre
                                                                                                }
                                                                                                else if ((e.PropertyName == "FilteredEthernetDevices") || (e.PropertyName == "FilteredLocalDevices"))//Appel asynchrone que l'on attribue au main thread UI
                                                                                                {
                                                                                                    // Rebuilds the whole list whenever either filtered
                                                                                                    // list changes, so local and Ethernet devices always
                                                                                                    // appear together and in a fixed order.
                                                                                                    UpdateCpuViewModels();
                                                                                                }
                                                                                            };  
            // Initial sync with the controller's current selection; the handler above only covers
            // later changes.
            SavedSelected = ConnectionPresenter.Instance.ConnectionDevicesController.SelectedDevice;
            ConnectedCpuViewModels = new ObservableCollection<ConnectedCpuViewModel>();
            UpdateCpuViewModels();
            // Assigned after the list is filled, so that the view can find the selected instance
            // among the devices just added.
            SelectedDevice = ConnectionPresenter.Instance.ConnectionDevicesController.SelectedDevice;


            _closingTimer = new DispatcherTimer();
            // 5000 ms, so force-closing happens five seconds after StartCloseTimer is called.
            _closingTimer.Interval = TimeSpan.FromMilliseconds(CONNECTIONCLOSINGTIMEOUT);
            _closingTimer.Tick += ClosingTimerOnElapsed;


            // The presenter starts with validation enabled. The context handler above re-raises
            // IsValidationButtonEnabled for this change.
            ApplicationContext.IsValidationButtonEnabled = true;            
        }

        /// <summary>
        /// Empties and refills the existing collection instead of replacing it, so views bound to
        /// ConnectedCpuViewModels keep the same instance. For example, two local devices and one
        /// Ethernet device give three entries, with the local devices first.
        /// </summary>
        private void UpdateCpuViewModels()
        {
            ConnectedCpuViewModels.Clear();
            foreach (var localDevice in ConnectionPresenter.Instance.ConnectionDevicesController.FilteredLocalDevices)
                ConnectedCpuViewModels.Add(localDevice);
            foreach (var ethernetDevice in ConnectionPresenter.Instance.ConnectionDevicesController.FilteredEthernetDevices)
                ConnectedCpuViewModels.Add(ethernetDevice);

            // The refill can leave the old selection pointing at an instance no longer in the
            // list, so the selection is taken again from the controller.
            SavedSelected = ConnectionPresenter.Instance.ConnectionDevicesController.SelectedDevice;
            SelectedDevice = ConnectionPresenter.Instance.ConnectionDevicesController.SelectedDevice;
        }

        /// <summary>
        /// Closing delay in milliseconds, read by the constructor when it configures _closingTimer.
        /// </summary>
        private const int CONNECTIONCLOSINGTIMEOUT = 5000;


        /// <summary>
        /// Re-raises SelectedDevice for property changes that alter how the selected device is
        /// displayed. ExposedName counts only when the sender is a SerialCpuViewModel; a Reference
        /// change counts for any device type.
        /// </summary>
        void SelectedDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //  Exposed name can be modified and needs to be repercuted without connecting again
            var cpu = sender as SerialCpuViewModel;
            if (cpu != null && e.PropertyName.Equals("ExposedName"))
            {
                RaisePropertyChanged("SelectedDevice");
            }

            //  Reference can change if it is discovered using the serial identifier
            if (e.PropertyName == "Reference")
            {
                RaisePropertyChanged("SelectedDevice");
            }
        }

        private void ClosingTimerOnElapsed(object sender, EventArgs e)
        {
            // Unsubscribing and stopping before the forced close makes the timer fire at most
            // once, even if the close takes longer than one interval.
            _closingTimer.Tick -= ClosingTimerOnElapsed;
            _closingTimer.Stop();
            ProjectHelper.ForceCloseFromExternalApplication();
        }

        /// <summary>
        /// Call to start timer that will force close SoMachine Basic after specific intervall
        /// </summary>
        public void StartCloseTimer()
        {
            _closingTimer.Start();
        }



        #region File Menu Save
        /// <summary>
        /// Routed CanExecute handlers in this class leave CanExecute unchanged when the event args
        /// are null. Otherwise they delegate to the matching base-class overload that takes the
        /// command parameter.
        /// </summary>
        public void SaveCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e != null)
            {
                e.CanExecute = SaveCanExecute(e.Parameter);
            }
        }
        public void SaveExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // The view is told an export is starting before the save runs. When no view is
            // attached, the save still proceeds.
            if (AttachedView != null)
                AttachedView.OnProjectExporting();
            // A null routed-event args object becomes a null parameter for the base-class save.
            SaveExecute(e == null ? null : e.Parameter);
        }
        #endregion

        #region File Menu Save As
        public void SaveAsCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e != null)
            {
                e.CanExecute = SaveAsCanExecute(e.Parameter);
            }
        }
        public void SaveAsExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (AttachedView != null)
                AttachedView.OnProjectExporting();
            SaveAsExecute(e == null ? null : e.Parameter);
        }

        public void ExportCurrentProjectAsSoCloudFileCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e != null)
            {
                e.CanExecute = ExportCurrentProjectAsSoCloudFileCanExecute(e.Parameter);
            }
        }

        public void ExportCurrentProjectAsSoCloudFileExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Ignores the routed parameter and passes the connection presenter to the base-class
            // export instead.
            ExportCurrentProjectAsSoCloudFileExecute(ConnectionPresenterAccess);
        }


        #endregion

        #region File Menu Save As example
        public void SaveAsExampleCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e != null)
            {
                e.CanExecute = SaveAsExampleCanExecute(e.Parameter);
            }
        }
        public void SaveAsExampleExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (AttachedView != null)
                AttachedView.OnProjectExporting();
            SaveAsExampleExecute(e == null ? null : e.Parameter);
        }
        #endregion

        #region File Menu Close
        public void CloseCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e != null)
            {
                e.CanExecute = CloseCanExecute(e.Parameter);
            }
        }

        public void CloseExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CloseExecute(e == null ? null : e.Parameter, ConnectionPresenterAccess);
        }

        /// <summary>
        /// Same path as CloseExecute, but it returns the base-class result so that an external
        /// caller can tell whether the close went ahead.
        /// </summary>
        public bool CloseExecuteFromOutside(object sender, ExecutedRoutedEventArgs e)
        {
            return CloseExecute(e == null ? null : e.Parameter, ConnectionPresenterAccess);
        }
        #endregion

        #region Undo
        public void UndoCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e != null)
            {
                // Undo is available only when the base class allows it and undo/redo is not
                // suspended. SuspendUndoRedo is set by the ManagingUndoRedo helpers further down.
                e.CanExecute = (UndoCanExecute() && !SuspendUndoRedo);
            }
        }

        public void UndoExecute(object sender, ExecutedRoutedEventArgs e)
        {
            UndoExecute();
        }
        #endregion

        #region Redo
        public void RedoCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e != null)
            {
                e.CanExecute = (RedoCanExecute() && !SuspendUndoRedo);
            }
        }
        public void RedoExecute(object sender, ExecutedRoutedEventArgs e)
        {
            RedoExecute();
        }
        #endregion

        #region File Menu New
        public void NewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e != null)
            {
                e.CanExecute = NewProjectCanExecute(e.Parameter);
            }
        }
        public void NewExecute(object sender, ExecutedRoutedEventArgs e)
        {
            NewProjectExecute(e == null ? null : e.Parameter);
            // Republishes the new project's CPU so that the hardware tree and the serial line view
            // show the freshly created configuration.
            PublishConfigurationChange(CurrentProject.HardwareConfiguration.Plc.Cpu);
        }
        #endregion
        #region File Menu Open
        public void OpenCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e != null)
            {
                e.CanExecute = OpenProjectCanExecute(e.Parameter);
            }
        }

        public void OpenExecute(object sender, ExecutedRoutedEventArgs e)
        {
            OpenExecute(e == null ? null : e.Parameter);
            // Every open path that leaves a project republishes the PLC configuration so the
            // hardware tree and the serial line view reload for the loaded project.
            if (CurrentProject != null)
                PublishConfigurationChange(CurrentProject.HardwareConfiguration.Plc.Cpu);
        }


        /// <summary>
        /// Start-page counterpart of OpenExecute. It opens the selected template and republishes
        /// the configuration only when a project is loaded afterwards.
        /// </summary>
        public void OpenSelectedTemplateExecute(object sender)
        {
            OpenSelectedTemplate();
            if (CurrentProject != null)
                PublishConfigurationChange(CurrentProject.HardwareConfiguration.Plc.Cpu);
        }
        #endregion



        /// <summary>
        /// Publishes two events in sequence: the PLC item becomes the current configuration item
        /// with no sender, and then the serial line tree view is asked to reload.
        /// </summary>
        private static void PublishConfigurationChange(DeviceObject device)
        {   
            PresenterHelper.Publish<CurrentConfigurationItemChangeEvent, CurrentConfigurationItemChangeEventArgs>
                (new CurrentConfigurationItemChangeEventArgs
                {
                    Device = device,
                    Type = ModuleHardwareTreeItemType.PLC,
                    Sender = null
                });
            
            PresenterHelper.Publish<HardwareTreeViewCommandEvent, HardwareTreeViewCommandEventArgs>(new HardwareTreeViewCommandEventArgs(RequestedCommand.ReloadSerialLineTreeView));
        }
        #region File Menu Open recent
        private ICommand _openRecentProjectCommand;
        public ICommand OpenRecentProjectCommand
        {
            get
            {
                // Lazily creates the command on first access, so every binding shares one
                // RelayCommand instance. The other command properties in this class follow the
                // same pattern.
                return _openRecentProjectCommand ?? (_openRecentProjectCommand = new RelayCommand(OpenRecentProjectExecute, OpenRecentProjectCanExecute));
            }
        }    
        /// <summary>
        /// Accepts only an existing FileInfo. A string path or a deleted recent file gives false,
        /// because the as-cast yields null or Exists is false.
        /// </summary>
        private bool OpenRecentProjectCanExecute(object sender)
        {
            var project = sender as FileInfo;
            return (project != null && project.Exists);
        }
        public void OpenRecentProjectExecute(object sender)
        {
            var project = sender as FileInfo;
            // Repeats the check because this method is public and can be called directly with any
            // object. A missing file returns before anything is opened.
            if(!OpenRecentProjectCanExecute(project))
            {
                return;
            }
            OpenExecute(project);
            PublishConfigurationChange(CurrentProject.HardwareConfiguration.Plc.Cpu);
        }
        #endregion
        #region Start Page Open Template
        private ICommand _openSelectedTemplateCommand;
        public ICommand OpenSelectedTemplateCommand
        {
            get
            {
                return _openSelectedTemplateCommand ?? (_openSelectedTemplateCommand = new RelayCommand(OpenSelectedTemplateExecute));
            }
        }
        #endregion
        #region Start Page Template Help Context Menu
        private ICommand _openSelectedTemplateHelpCommand;
        public ICommand OpenSelectedTemplateHelpCommand
        {
            get
            {
                return _openSelectedTemplateHelpCommand ?? (_openSelectedTemplateHelpCommand = new RelayCommand(OpenSelectedTemplateHelpExecute, OpenSelectedTemplateHelpCanExecute));
            }
        }

        private ICommand _clearSearchTemplateFieldCommand;
        public ICommand ClearSearchTemplateFieldCommand
        {
            get
            {
                return _clearSearchTemplateFieldCommand ?? (_clearSearchTemplateFieldCommand = new RelayCommand(ClearSearchTemplateFieldExecute, ClearSearchTemplateFieldCanExecute));
            }
        }
        #endregion
        #region templates Files List
        private ICommand _openSelectedAssociatedFilesCommand;

        public ICommand OpenSelectedAssociatedFilesCommand
        {
            get
            {
                return _openSelectedAssociatedFilesCommand ?? (_openSelectedAssociatedFilesCommand = new RelayCommand(
                    OpenSelectedAssociatedFilesExecute,
                    OpenSelectedAssociatedFilesCanExecute));
            }
        }

        public void OpenSelectedTemplateHelpExecute(object sender)
        {
            // Does nothing when no template is selected or the template has no associated help.
            // This is the same condition as the CanExecute below.
            if (SelectedTemplate != null && SelectedTemplate.AssociatedHelp != null)
                OpenHelpFileExecute(SelectedTemplate.AssociatedHelp);
        }
        public bool OpenSelectedTemplateHelpCanExecute(object sender)
        {
            return SelectedTemplate != null && SelectedTemplate.AssociatedHelp != null;
        }



        public void ClearSearchTemplateFieldExecute(object sender)
        {
            // Clearing the search text also makes ClearSearchTemplateFieldCanExecute return false
            // until the user types again.
            ApplicationStartViewModel.TemplatesViewModel.SearchTemplateField = string.Empty;
        }
        public bool ClearSearchTemplateFieldCanExecute(object sender)
        {
            return !string.IsNullOrEmpty(ApplicationStartViewModel.TemplatesViewModel.SearchTemplateField);
        }
        public void OpenSelectedAssociatedFilesExecute(object sender)
        {
            OpenSelectedAssociatedFiles();
        }
        public bool OpenSelectedAssociatedFilesCanExecute(object sender)
        {
            // Requires at least one associated file on the selected template.
            return SelectedTemplate != null && SelectedTemplate.AssociatedFiles.Count > 0;
        }

        #endregion
        #region File menu open external raise
        /// <summary>
        /// Sets the external-launch flag on the shared context before calling Open, so that the
        /// open logic and anything else that later reads the flag see the caller's value.
        /// </summary>
        public OpenFileResult OpenFile(FileInfo file, bool isLaunchedByExternalApplication)
        {
            SoMachineBasicContext.Instance.ApplicationContext.IsLaunchedByExternalApplication = isLaunchedByExternalApplication;

            var result = Open(file);
            PublishConfigurationChange(CurrentProject.HardwareConfiguration.Plc.Cpu);
            return result;
        }
        #endregion
        #region Help Key
        /// <summary>
        /// Help key request
        /// </summary>
        public void HelpExecute(string section, bool isXintu)
        {
            // Shows a help file only when the configured file name is exactly the expected .chm
            // name and IsHelpFilesTrusted accepts it. It tries the current UI culture's folder
            // first, then the default language's folder, and otherwise shows a "no help" message.
            _logger.LogInfo("help execute launched");

            string helpFilePath = string.Empty;

            // retrieve the name of the file given the configuration
            string configuredFileName = ConfigurationManager.AppSettings["ChmFileName"];
            bool success;

            //First check if we consider help files as safe:

            if (configuredFileName.Equals(@"SoMBasic.chm") && IsHelpFilesTrusted(configuredFileName, isXintu))
            {
                // helpFilePath is declared outside the try so that the catch can log the last path
                // attempted.
                try
                {
                    //Retrieving the initial (complete) path for Help file of the CURRENT language
                    string localizedHelpFilePath = ApplicationPathHelper.GetHelpFilePath(SoMachineBasicContext.Instance.ApplicationContext.ApplicationCulture.Name, isXintu);
                    // For example, under a French culture the French help folder is tried here. If
                    // the file is absent from that folder, the else branch retries in the default
                    // language's folder.
                    helpFilePath = Path.Combine(localizedHelpFilePath, configuredFileName);
                    //Check for existence
                    if (File.Exists(helpFilePath)) //Current language version of Help file has been found
                    {
                        ShowHelpFile(helpFilePath, section);
                        success = true;
                    }
                    else//Current language version of Help file has NOT been found, we re-iterate the operation with the DEFAULT language version of Help file
                    {
                        //Retrieving the initial (complete) path for Help file of the DEFAULT language
                        string defaultLocalizedHelpFilePath = ApplicationPathHelper.GetHelpFilePath(LanguageHelper.DefaultLanguageCode, isXintu);
                        helpFilePath = Path.Combine(defaultLocalizedHelpFilePath, configuredFileName);
                        //Check for existence
                        if (File.Exists(helpFilePath))//Default language version of Help file has been found
                        {
                            ShowHelpFile(helpFilePath, section);
                            success = true;
                        }
                        else//No version of Help file has been found
                        {
                            success = false;
                        }
                    }
                }
                catch(Exception exception)
                {
                    _logger.LogError(string.Format(CultureInfo.InvariantCulture, "Error executing Help, path used is {0} error is:{1}", helpFilePath, exception));
                    // A thrown error is logged and counted as success, so no "no help available"
                    // dialog follows an exception. Only a file missing from both folders, or an
                    // untrusted configuration, reaches the dialog.
                    success = true;
                }
            }
            else
            {
                //success is equal to false here; we just need to display an error msgbox in the next if test
                success = false;
            }

            if (!success)
            {
                // Reached when the configuration was rejected or neither localized file exists.
                AttachedView.Display(LocalizationResources.dlgNoHelpAvailable, LocalizationResources.lblNoHelpAvailable);
            }
        }

        

        #endregion
        #region Copy

        public void CopyCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute is set to true only when a copy service is available and is never reset
            // here. Each requery also raises TooltipCopy, so the tooltip text follows the current
            // copy target.
            if(CopyManager.AvailableCopyServices().Any() && e != null)
            {
                e.CanExecute = true;
            }
            RaisePropertyChanged("TooltipCopy");
        }

        public void CopyExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Every available service copies in turn, so several active editors can each copy
            // their own selection.
            var services = CopyManager.AvailableCopyServices();
            foreach (var copyService in services)
            {
                copyService.Copy();
            }
        }
        #endregion

        #region Cut

        public void CutCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same pattern as copy: it enables the command when any cut service is available and
            // refreshes TooltipCut on each requery.
            if (CopyManager.AvailableCutServices().Any() && e != null)
            {
                e.CanExecute = true;
            }
            RaisePropertyChanged("TooltipCut");
        }

        public void CutExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var services = CopyManager.AvailableCutServices();
            foreach (var copyService in services)
            {
                copyService.Cut();
            }
        }
        #endregion

        #region Paste

        /// <summary>
        /// Same pattern as copy: it enables the command when any paste service is available and
        /// refreshes TooltipPaste on each requery.
        /// </summary>
        public void PasteCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (CopyManager.AvailablePasteServices().Any() && e != null)
            {
                e.CanExecute = true;
            }
            RaisePropertyChanged("TooltipPaste");
        }

        public void PasteExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var services = CopyManager.AvailablePasteServices();
            foreach (var copyService in services)
            {
                copyService.Paste();
            }
        }

        #endregion
        #region project dependency command
        #region Do Connection Command

        /// <summary>
        /// Wraps the connection presenter's command so that the main window can bind to it.
        /// CanExecute is evaluated on each query through the lambda.
        /// </summary>
        public ICommand CallConnectAndCompileCommand
        {
            get
            {
                return _callConnectAndCompileCommand ?? (_callConnectAndCompileCommand = new RelayCommand(ConnectionPresenterAccess.ConnectAndCompileCommand.Execute,
                         o => ConnectionPresenterAccess.ConnectAndCompileCommand.CanExecute(o)));
            }
        }

        #endregion

        #region Do Disconnect Command

        public ICommand CallDisconnectCommand
        {
            get
            {
                return _callDisconnectCommand ?? (_callDisconnectCommand = new RelayCommand(ConnectionPresenterAccess.DisconnectCommand.Execute,
                         o => ConnectionPresenterAccess.DisconnectCommand.CanExecute(o)));
            }
        }

        #endregion

        #region Do Download Command

        public ICommand CallDownloadCommand
        {
            get
            {
                // Download and upload add a second condition: the commissioning tab must be the
                // current tab, as tracked by CurrentTabItem.
                return _callDownloadCommand ?? (_callDownloadCommand = new RelayCommand(ConnectionPresenterAccess.DownloadCommand.Execute,
                         e => ConnectionPresenterAccess.DownloadCommand.CanExecute(e) && IsCommissioningTabItem));
            }
        }
        public ICommand CallUploadCommand
        {
            get
            {
                return _callUploadCommand ?? (_callUploadCommand = new RelayCommand(ConnectionPresenterAccess.UploadCommand.Execute,
                         e => ConnectionPresenterAccess.UploadCommand.CanExecute(e) && IsCommissioningTabItem));
            }
        }
        #endregion

        #region Do Stop Command

        public ICommand CallStopCommand
        {
            get
            {
                return _callStopCommand ?? (_callStopCommand = new RelayCommand(ConnectionPresenterAccess.StopCommand.Execute,
                         e => ConnectionPresenterAccess.StopCommand.CanExecute(e)));
            }
        }

        #endregion

        #region Do RunCommand

        public ICommand CallRunCommand
        {
            get
            {
                return _callRunCommand ?? (_callRunCommand = new RelayCommand(ConnectionPresenterAccess.RunCommand.Execute,
                         e => ConnectionPresenterAccess.RunCommand.CanExecute(e)));
            }
        }
        #endregion

        #region Do Init Command
        public ICommand CallInitCommand
        {
            get
            {
                return _callInitCommand ?? (_callInitCommand = new RelayCommand(ConnectionPresenterAccess.InitializeCommand.Execute,
                         e => ConnectionPresenterAccess.InitializeCommand.CanExecute(e)));
            }
        }
        #endregion


        #region Stop simulator

        public ICommand CallStopSimulatorCommand
        {
            get
            {
                return _callStopSimulatorCommand ?? (_callStopSimulatorCommand = new RelayCommand(ConnectionPresenterAccess.StopSimulatorCommand.Execute,
                         e => ConnectionPresenterAccess.StopSimulatorCommand.CanExecute(e)));
            }
        }
        #endregion

        #region Launch simulator

        public ICommand CallRunSimulatorCommand
        {
            get
            {
                return _callRunSimulatorCommand ?? (_callRunSimulatorCommand = new RelayCommand(ConnectionPresenterAccess.LaunchSimulatorCommand.Execute,
                         e => ConnectionPresenterAccess.LaunchSimulatorCommand.CanExecute(e)));
            }
        }
        #endregion
        private ICommand _callConnectAndCompileCommand;
        private ICommand _callDisconnectCommand;
        private ICommand _callDownloadCommand;
        private ICommand _callUploadCommand;
        private ICommand _callStopCommand;
        private ICommand _callRunCommand;
        private ICommand _callInitCommand;
        private ICommand _callStopSimulatorCommand;
        private ICommand _callRunSimulatorCommand;
        #endregion
        #region Help File Command
        private ICommand _openHelpFileCommand;
        public ICommand OpenHelpFileCommand
        {
            get
            {
                // Calls the base-class methods explicitly through the base keyword.
                return _openHelpFileCommand ?? (_openHelpFileCommand = new RelayCommand(base.OpenHelpFileExecute,base.OpenHelpFileCanExecute));
            }
        }
        #endregion

        #region Forum Command
        private ICommand _openForumWebsiteCommand;

        public ICommand OpenForumWebsiteCommand
        {
            get
            {
                return _openForumWebsiteCommand ?? (_openForumWebsiteCommand = new RelayCommand(OpenForumWebsiteExecute, OpenForumWebsiteCanExecute));
            }
        }
        #endregion

        #region ConnectOrDisconnectCommand
        private ICommand _connectOrDisconnectCommand;

        public ICommand ConnectOrDisconnectCommand
        {
            get
            {
                return _connectOrDisconnectCommand ?? (_connectOrDisconnectCommand = new RelayCommand(
                    ConnectOrDisconnectCommandExecute, 
                    o=>ConnectOrDisconnectCommandCanExecute(o))
                        );
            }
        }

        /// <summary>
        /// Disconnect takes priority, so while connected the toggle always disconnects. Before
        /// connecting, the view may ask the user to apply pending edits, so that the compile uses
        /// the edited state.
        /// </summary>
        void ConnectOrDisconnectCommandExecute(object param) 
        {
            if (ConnectionPresenterAccess.DisconnectCommand.CanExecute(param))
            {
                ConnectionPresenterAccess.DisconnectCommand.Execute(param);
            }
            else if (ConnectionPresenterAccess.ConnectAndCompileCommand.CanExecute(param))
            {
                if (AttachedView != null)
                {
                    if (AttachedView.CanApplyChangesInTheCurrentView())
                        AttachedView.AskApplyChangesInTheCurrentView();
                }
                ConnectionPresenterAccess.ConnectAndCompileCommand.Execute(param);
            }
        }

        bool ConnectOrDisconnectCommandCanExecute(object param) 
        {
            // Enabled whenever either direction is possible.
            return ConnectionPresenterAccess.DisconnectCommand.CanExecute(param)
                || ConnectionPresenterAccess.ConnectAndCompileCommand.CanExecute(param);
        }

        /// <summary>
        /// The setter ignores the value and only raises IsConnected. The value always comes from
        /// ApplicationContext.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return ApplicationContext.IsConnected;
            }
            set
            {
                RaisePropertyChanged("IsConnected");
            }
        }

        public bool IsValidationButtonEnabled
        {
            get
            {
                return ApplicationContext.IsValidationButtonEnabled;
            }
            set
            {
                RaisePropertyChanged("IsValidationButtonEnabled");
            }
        }

        #endregion

        #region StartOrStopSimulatorCommand
        private ICommand _startOrStopSimulatorCommand;

        public ICommand StartOrStopSimulatorCommand
        {
            get
            {
                return _startOrStopSimulatorCommand ?? (_startOrStopSimulatorCommand = new RelayCommand(
                    StartOrStopSimulatorCommandExecute,
                    StartOrStopSimulatorCommandCanExecute)
                        );
            }
        }

        /// <summary>
        /// Mirrors ConnectOrDisconnectCommandExecute. Stop wins when the simulator is running, and
        /// pending edits may be applied before a launch.
        /// </summary>
        void StartOrStopSimulatorCommandExecute(object param)
        {
            if (ConnectionPresenterAccess.StopSimulatorCommand.CanExecute(param))
            {
                ConnectionPresenterAccess.StopSimulatorCommand.Execute(param);
            }
            else if (ConnectionPresenterAccess.LaunchSimulatorCommand.CanExecute(param))
            {
                if (AttachedView != null)
                {
                    if (AttachedView.CanApplyChangesInTheCurrentView())
                        AttachedView.AskApplyChangesInTheCurrentView();
                }
                ConnectionPresenterAccess.LaunchSimulatorCommand.Execute(param);
            }
        }

        bool StartOrStopSimulatorCommandCanExecute(object param)
        {
            return ConnectionPresenterAccess.LaunchSimulatorCommand.CanExecute(param)
                || ConnectionPresenterAccess.StopSimulatorCommand.CanExecute(param);
        }

        /// <summary>
        /// Read from ApplicationContext.IsSimuLaunched. The constructor re-raises this name when
        /// that context property changes.
        /// </summary>
        public bool IsSimulatorLaunched
        {
            get
            {
                return ApplicationContext.IsSimuLaunched;
            }
            set
            {
                RaisePropertyChanged("IsSimulatorLaunched");
            }
        }

        #endregion

        #region Compile Program
        private ICommand _compileProgramCommand;
        public ICommand CompileProgramCommand
        {
            get
            {
                return this._compileProgramCommand ?? (this._compileProgramCommand = new RelayCommand(
                    ConnectionPresenterAccess.CompileCommandExecute,
                    ConnectionPresenterAccess.CompileCommandCanExecute));
            }
        }
        #endregion

        #region Do SuspendCompi
        private ICommand _suspendCompilationCommand;
        public ICommand SuspendCompilationCommand
        {
            get
            {
                return _suspendCompilationCommand ?? (_suspendCompilationCommand = new RelayCommand(SuspendCompilationCommandExecute,
                         SuspendCompilationCommandCanExecute));
            }
        }

        /// <summary>
        /// Does nothing while connected. Otherwise the user confirms with OK or Cancel while
        /// validation is enabled, and Cancel aborts with no change. The parameter must be a boxed
        /// bool.
        /// </summary>
        private void SuspendCompilationCommandExecute(object param)
        {
            if (ApplicationContext.IsConnected)
                return;

            //  We do not want to suspend the validation if there is an active test
            if(ApplicationContext.IsValidationButtonEnabled && AttachedView != null)//Je n'utilise pas IsActiveTestViews car en conflit avec le sujet métier en cours
            {
                var res = AttachedView.Ask(Business.Resources.LocalizationResources.ValidationContinueQuestionMsg, 
                    Business.Resources.LocalizationResources.dlgRemarkTitle,
                    UserNotification.InformationLevel.Remark, 
                    UserNotification.QuestionResponses.OkCancel);
          
                if (res == UserNotification.QuestionResponses.Cancel)
                    return;
            }

            var programValidationService = ServiceLocator.Current.GetInstance<IProgramValidationService>();
            
            var initialValidationStatus = programValidationService.UserSuspendValidation;
            programValidationService.UserSuspendValidation = (Boolean)param;

            // A full validation runs only on the transition from suspended to active. For example,
            // initial true and parameter false runs RunMainValidation; false to false runs
            // nothing.
            if (initialValidationStatus && !programValidationService.UserSuspendValidation)
            {   //Running a refresh analysis
                programValidationService.RunMainValidation();
            }

            // The button flag becomes the inverse of the new suspension state: suspended means
            // disabled, and active means enabled.
            if (programValidationService.UserSuspendValidation)
            {
                ApplicationContext.IsValidationButtonEnabled = false;
            }
            else
            {
                ApplicationContext.IsValidationButtonEnabled = true;
            }
        }

        private bool SuspendCompilationCommandCanExecute(object param)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Suspends undo/redo for communication only when all four conditions hold: a rung
        /// controller is selected, the ladder view is not selected, a project is loaded, and the
        /// application is connected. Any other combination clears the suspension.
        /// </summary>
        private void ManagingUndoRedo()
        {
            var programWorkspaceController = ServiceLocator.Current.GetInstance<IProgramWorkspaceController>();
            var rungController = programWorkspaceController.GetSelectedRungController();

            if (rungController != null && !rungController.IsLadderSelected && CurrentProject != null && ApplicationContext.IsConnected)
            {
                SuspendReason = SuspendReason.CommunicationLaunched;
                SuspendUndoRedo = true;
            }
            else
            {
                SuspendReason = SuspendReason.NoSuspension;
                SuspendUndoRedo = false;
            }
        }

        /// <summary>
        /// Keeps the communication suspension in place under the same four conditions as
        /// ManagingUndoRedo. Otherwise it applies the caller's reason, and edit mode suspends
        /// undo/redo.
        /// </summary>
        public void ManagingUndoRedoTextBox(SuspendReason suspendReason, bool isInEdition)
        {
            var programWorkspaceController = ServiceLocator.Current.GetInstance<IProgramWorkspaceController>();
            var rungController = programWorkspaceController.GetSelectedRungController();

            if (rungController != null && !rungController.IsLadderSelected && CurrentProject != null && ApplicationContext.IsConnected)
            {
                return;
            }

            SuspendReason = suspendReason;
            SuspendUndoRedo = isInEdition;
        }

        /// <summary>
        /// The reason is set even when isDirty is false. The suspension flag alone then lifts the
        /// block.
        /// </summary>
        public void ManagingUndoRedoDirtyConfiguration(bool isDirty)
        {
            SuspendReason = SuspendReason.DirtyHardWareConfiguration;
            SuspendUndoRedo = isDirty;
        }

        #region Set Fullscreen
        private ICommand _fullScreenCommand;
        public ICommand FullScreenCommand
        {
            get
            {
                return this._fullScreenCommand ?? (this._fullScreenCommand = new RelayCommand(SetFullScreenExecute,
                         e => true));
            }
        }

        public void SetFullScreenExecute(object param)
        {
            _programWorkspaceController.SetFullScreenExecute();
        }
        #endregion

        #region RungsInformationsVisibility

        private ICommand _hideRungsInformationsCommand;
        public ICommand HideRungsInformationsCommand
        {
            get
            {
                return this._hideRungsInformationsCommand ?? (this._hideRungsInformationsCommand = new RelayCommand(ShowHideRungsInformations,
                         e => true));
            }
        }
        /// <summary>
        /// Forwards to the program workspace controller, with no state kept here.
        /// </summary>
        public void ShowHideRungsInformations(object param)
        {
            _programWorkspaceController.ShowHideRungsInformations();
        }
        #endregion

        private string _currentTabItem;

        public string CurrentTabItem
        {
            get { return _currentTabItem; }
            // Raises IsCommissioningTabItem rather than CurrentTabItem, because the download and
            // upload commands depend on that derived value.
            set
            {
                _currentTabItem = value;
                RaisePropertyChanged("IsCommissioningTabItem");
            }
        }

        public bool IsCommissioningTabItem
        {
            get
            {
                // The comparison is case-sensitive. A null or empty tab name is not the
                // commissioning tab.
                return !string.IsNullOrEmpty(CurrentTabItem) && CurrentTabItem.Equals("commissioningTask");
            }
        }

        private static readonly ILogger _logger = LoggerManager.Get<ILogger>();

        public bool IsHelpInverted
        {
            // Read from user data on every get. The setter ignores its value and only raises the
            // notification so that bindings re-read it.
            get { return UserDataHelper.RetrieveInvertHelpShortcut(); }
            set { RaisePropertyChanged("IsHelpInverted"); }
        }

        /// <summary>
        /// Inserts the localized element name for the given copy type into the base tooltip's
        /// format placeholder. CopyType.None and any unlisted value yield an empty string.
        /// </summary>
        string TooltipCommon(string baseTooltip, CopyType action)
        {
            string tooltipToDisplay = string.Empty;
            switch (action)
            {
                case CopyType.None:
                    tooltipToDisplay = string.Empty;
                    break;
                case CopyType.Il:
                    tooltipToDisplay = string.Format(baseTooltip, LocalizationResources.IlLine);
                    break;
                case CopyType.Ladder:
                    tooltipToDisplay = string.Format(baseTooltip, LocalizationResources.LadderElement);
                    break;
                case CopyType.Rung:
                    tooltipToDisplay = string.Format(baseTooltip, LocalizationResources.Rung);
                    break;
                case CopyType.Rungs:
                    // For example, with CopyType.Rungs, the copy tooltip is BaseTooltipCopy
                    // formatted with the plural rung label.
                    tooltipToDisplay = string.Format(baseTooltip, LocalizationResources.Rungs);
                    break;
                case CopyType.Pou:
                    tooltipToDisplay = string.Format(baseTooltip, LocalizationResources.Pou);
                    break;
                case CopyType.Pous:
                    tooltipToDisplay = string.Format(baseTooltip, LocalizationResources.Pous);
                    break;
                case CopyType.TransitionGrafcet:
                    tooltipToDisplay = string.Format(baseTooltip, LocalizationResources.TransitionRung);
                    break;
                case CopyType.Grafcet:
                    tooltipToDisplay = string.Format(baseTooltip, LocalizationResources.GrafcetElement);
                    break;
                default:
                    break;
            }
            return tooltipToDisplay;
        }

        public string TooltipCut
        {
            // Recomputed on each read from the highest-ranked available cut type, which is why
            // CutCanExecute raises this property.
            get { return TooltipCommon(LocalizationResources.BaseTooltipCut, CopyManager.GetHighestCutType()); }
        }
        public string TooltipCopy
        {
            get { return TooltipCommon(LocalizationResources.BaseTooltipCopy, CopyManager.GetHighestCopyType()); }
        }
        public string TooltipPaste
        {
            get { return TooltipCommon(LocalizationResources.BaseTooltipPaste, CopyManager.GetHighestPasteType()); }
        }


        /// <summary>
        /// To access Main Controller from presenter
        /// </summary>
        public ConnectionPresenter ConnectionPresenterAccess
        {
            get
            {
                // Returns the shared singleton rather than a per-presenter instance.
                return ConnectionPresenter.Instance;
            }
        }


        #region SelectedDevice
        private ConnectedCpuViewModel _selectedDevice;
        public ConnectedCpuViewModel SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }
            set
            {
                // Reassigning the same instance does nothing. If the controller raises
                // SelectedDevice again after the push below, the handler assigns the same instance
                // and this check ends the round trip.
                if (_selectedDevice != value)
                {
                    _selectedDevice = value;
                    // A null selection is kept locally but not pushed to the controller, so the
                    // controller keeps its previous device.
                    if (value != null)
                        ConnectionPresenter.Instance.ConnectionDevicesController.SelectedDevice = value;
                    RaisePropertyChanged("SelectedDevice");
                }
            }
        }
        #endregion

        #region ConnectedCpuViewModels
        /// <summary>
        /// Filled and emptied only through UpdateCpuViewModels, with local devices listed before
        /// Ethernet devices.
        /// </summary>
        public ObservableCollection<ConnectedCpuViewModel> ConnectedCpuViewModels { get; private set; }
        #endregion
    }
}
