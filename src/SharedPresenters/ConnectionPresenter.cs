/*
 * Exposes connection, transfer, run/stop, simulator, modem and network operations as one shared
 * set of bindable commands, and mirrors the application's connection state to the UI. The single
 * instance is created on the first read of Instance. Its constructor subscribes to
 * device-selection events and to ApplicationContext property changes. A selected device is pushed
 * into ConnectionDevicesController, a change of IsConnected is republished as a
 * ConnectionStateChangedEvent, and a change of IsSyncWithPlc becomes the localized SyncStatus
 * text. Each command is built on first access and cached; some use this class's own execute and
 * can-execute methods, others delegate to sub-controllers reached through
 * ConnectionDevicesController.
 */
using Microsoft.Practices.Prism.Events;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning.Connection;
using JaldeMex.Automation.SoMachineBasic.Business.DataModel;
using JaldeMex.Automation.SoMachineBasic.Common.CommonResources;
using JaldeMex.Automation.SoMachineBasic.Entities;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Common;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events;
using System.ComponentModel;
using System.Windows.Input;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events.Connection;
using Diag = System.Diagnostics;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.SharedPresenters
{
    /// <summary>
    /// Only one instance can exist, because the constructor is private and the Instance getter is
    /// the only place that calls it.
    /// </summary>
    public class ConnectionPresenter : ConnectionController
    {
        #region fields and properties
        private string _syncStatus;
        /// <summary>
        /// Stays null until IsSyncWithPlc first changes, since the ApplicationContext handler is
        /// its only writer here.
        /// </summary>
        public string SyncStatus
        {
            get { return _syncStatus; }
            set
            {
                _syncStatus = value;
                // Raised on every set, even when the same text is assigned again.
                RaisePropertyChanged("SyncStatus");
            }
        }
        /// <summary>
        /// Backing caches for the command properties below; each stays null until its property is
        /// first read, then holds that one RelayCommand for the life of the singleton.
        /// </summary>
        private ICommand _connectCommand;
        private ICommand _connectAndCompileCommand;
        private ICommand _disconnectCommand;
        private ICommand _downloadSettingsCommand;
        private ICommand _downloadCommand;
        private ICommand _uploadCommand;
        private ICommand _stopCommand;
        private ICommand _runCommand;
        private ICommand _initializeCommand;
        private ICommand _startFlashingLedsCommand;
        private ICommand _refreshRemoteIpCommand;
        private ICommand _launchSimulatorCommand;
        private ICommand _stopSimulatorCommand;
        private ICommand _changeRemoteIpCommand;
        private ICommand _addModemCommand;
        private ICommand _modifyModemCommand;
        private ICommand _backupOnlineChangesCommand;
        private ICommand _downloadMetadataCommand;
        private ICommand _addRemoteIpCommand;
        private ICommand _autoApplyCommand;
        #endregion
        #region constructors

        private ConnectionPresenter()
        {
            // Because the constructor runs once, this subscription is made only once; UIThread
            // delivers the handler on the UI thread, where the bound controller state is updated.
            PresenterHelper.Suscribe<SelectedDeviceChangeEvent, SelectedDeviceChangeEventArgs>(OnDeviceChanged, ThreadOption.UIThread);
            ApplicationContext.PropertyChanged += ApplicationContextOnPropertyChanged;
        }

        /// <summary>
        /// Static handler that reaches the singleton through _instance; it is only subscribed from
        /// the instance constructor.
        /// </summary>
        private static void OnDeviceChanged(SelectedDeviceChangeEventArgs obj)
        {
            // Forwards the CPU carried by the event, so the device controller follows the
            // selection made elsewhere in the UI.
            _instance.ConnectionDevicesController.SelectedDevice = obj.SelectedCpu;
        }

        private void ApplicationContextOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only two property names are acted on; for example, when IsConnected changes to true,
            // a ConnectionStateChangedEvent with Connected = true is published. Any other name
            // falls to default and is ignored.
            switch (e.PropertyName)
            {
                case ("IsConnected"):
                    PresenterHelper.Publish<ConnectionStateChangedEvent, ConnectionStateChangedEventArgs>(new ConnectionStateChangedEventArgs{Connected = ApplicationContext.IsConnected});
                    break;

                case ("IsSyncWithPlc"):
                    // true maps to EqualLabel and false to NotEqualLabel, and the result is
                    // assigned through SyncStatus so bound views are notified.
                    SyncStatus = ApplicationContext.IsSyncWithPlc ? LocalizationResources.EqualLabel : LocalizationResources.NotEqualLabel;
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Instance
        private static ConnectionPresenter _instance;

        public static ConnectionPresenter Instance
        {
            get
            {
                // Created on the first read; every later read returns the same object, including
                // the reads of _instance made inside the command getters.
                if (_instance == null)
                    _instance = new ConnectionPresenter();
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Replaces any view attached earlier, so the most recently loaded view is the one the
        /// controller works with.
        /// </summary>
        public void OnViewLoaded(IModuleCommissioningView connectionView)
        {
            AttachedView = connectionView;
        }

        #region command
        public ICommand AddModemCommand
        {
            get
            {
                // The ?? creates the command only when the cache is null. The execute and
                // can-execute delegates are bound to the ModemDevicesController present at that
                // moment, so replacing that controller later does not change the cached command.
                return _addModemCommand
                       ?? (_addModemCommand = new RelayCommand(
                       _instance.ConnectionDevicesController.ModemDevicesController.AddModemCommandExecute,
                       _instance.ConnectionDevicesController.ModemDevicesController.AddModemCommandCanExecute));
            }
        }
        public ICommand ModifyModemCommand
        {
            get
            {
                return _modifyModemCommand
                       ?? (_modifyModemCommand = new RelayCommand(
                       _instance.ConnectionDevicesController.ModemDevicesController.ModifyModemCommandExecute,
                       _instance.ConnectionDevicesController.ModemDevicesController.ModifyModemCommandCanExecute));
            }
        }

        public ICommand RefreshRemoteIpCommand
        {
            get
            {
                // Bound to the NetManageController present on first access, like the other
                // sub-controller commands in this region.
                return _refreshRemoteIpCommand
                       ?? (_refreshRemoteIpCommand = new RelayCommand(
                       _instance.ConnectionDevicesController.NetManageController.RefreshRemoteIpCommandExecute,
                       _instance.ConnectionDevicesController.NetManageController.RefreshRemoteIpCommandCanExecute));
            }
        }
        public ICommand ChangeRemoteIpCommand
        {
            get
            {
                return _changeRemoteIpCommand
                       ?? (_changeRemoteIpCommand = new RelayCommand(
                       _instance.ConnectionDevicesController.NetManageController.ChangeRemoteIpCommandExecute,
                       _instance.ConnectionDevicesController.NetManageController.ChangeRemoteIpCommandCanExecute));
            }
        }
        public ICommand AddRemoteIpCommand
        {
            get
            {
                // Delegates to RemoteIpAddressesController rather than NetManageController, unlike
                // the refresh and change remote IP commands.
                return _addRemoteIpCommand
                       ?? (_addRemoteIpCommand = new RelayCommand(
                       _instance.ConnectionDevicesController.RemoteIpAddressesController.AddRemoteIpCommandExecute,
                       _instance.ConnectionDevicesController.RemoteIpAddressesController.AddRemoteIpCommandCanExecute));
            }
        }
        public ICommand DownloadSettingsCommand
        {
            get
            {
                return _downloadSettingsCommand
                       ?? (_downloadSettingsCommand = new RelayCommand(DownloadSettingsExecute,
                                                                       DownloadSettingsCanExecute));
            }
        }
        public ICommand DownloadCommand
        {
            get
            {
                return _downloadCommand
                       ?? (_downloadCommand = new RelayCommand(DownloadCommandExecute, DownloadCommandCanExecute));
            }
        }
        public ICommand DownloadMetadataCommand
        {
            get
            {
                return _downloadMetadataCommand
                       ?? (_downloadMetadataCommand = new RelayCommand(() => DownloadMetadataCommandExecute(true),
                                                                       DownloadMetadataCommandCanExecute));
            }
        }
        public ICommand UploadCommand
        {
            get
            {
                return _uploadCommand
                       ?? (_uploadCommand = new RelayCommand(UploadCommandExecute, UploadCommandCanExecute));
            }
        }
        public ICommand ConnectCommand
        {
            get { return _connectCommand ?? (_connectCommand = new RelayCommand(ConnectCommandExecute, ConnectCommandCanExecute)); }
        }
        public ICommand ConnectAndCompileCommand
        {
            get
            {
                // Uses ConnectCommandCanExecute, so this command and ConnectCommand are enabled
                // under exactly the same conditions; only the execute action differs.
                return _connectAndCompileCommand
                       ?? (_connectAndCompileCommand = new RelayCommand(ConnectAndCompileCommandExecute, ConnectCommandCanExecute));
            }
        }
        public ICommand DisconnectCommand
        {
            get
            {
                return _disconnectCommand
                       ?? (_disconnectCommand = new RelayCommand(() => DisconnectCommandExecute(), DisconnectCommandCanExecute));
            }
        }

        public ICommand StopCommand
        {
            get { return _stopCommand ?? (_stopCommand = new RelayCommand(StopCommandExecute, StopCommandCanExecute)); }
        }
        public ICommand RunCommand
        {
            get { return _runCommand ?? (_runCommand = new RelayCommand(RunCommandExecute, RunCommandCanExecute)); }
        }
        public ICommand LaunchSimulatorCommand
        {
            get
            {
                return _launchSimulatorCommand
                       ?? (_launchSimulatorCommand = new RelayCommand(LaunchSimulatorCommandExecute,
                                                                      LaunchSimulatorCommandCanExecute));
            }
        }
        public ICommand StopSimulatorCommand
        {
            get
            {
                return _stopSimulatorCommand
                       ?? (_stopSimulatorCommand = new RelayCommand(StopSimulatorCommandExecute,
                                                                    StopSimulatorCommandCanExecute));
            }
        }
        public ICommand InitializeCommand
        {
            get
            {
                return _initializeCommand
                       ?? (_initializeCommand = new RelayCommand(InitializeCommandExecute, InitializeCommandCanExecute));
            }
        }
        public ICommand StartFlashingLedsCommand
        {
            get
            {
                // The LED command also goes through NetManageController, sharing the
                // sub-controller that serves the remote IP refresh and change commands.
                return _startFlashingLedsCommand
                       ?? (_startFlashingLedsCommand = new RelayCommand(
                       _instance.ConnectionDevicesController.NetManageController.StartFlashingLedsCommandExecute,
                       _instance.ConnectionDevicesController.NetManageController.StartFlashingLedsCommandCanExecute));
            }
        }
        public ICommand BackupOnlineChangesCommand
        {
            get
            {
                return _backupOnlineChangesCommand
                       ?? (_backupOnlineChangesCommand = new RelayCommand(BackupOnlineChangesExecute,
                                                                          BackupOnlineChangesCanExecute));
            }
        }
        public ICommand AutoApplyCommand
        {
            // The execute action is an empty lambda, so running this command has no effect; only
            // AutoApplyCommandCanExecute changes its behavior, through its enabled state.
            get { return _autoApplyCommand ?? (_autoApplyCommand = new RelayCommand(() => { }, AutoApplyCommandCanExecute)); }
        }
        #endregion
        
    }
}
