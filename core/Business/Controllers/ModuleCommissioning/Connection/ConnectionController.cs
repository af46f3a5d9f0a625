/*
 * Holds the connection to one PLC from PlcNetwork, or to the simulator.
 * ApplicationContext.IsConnected is set together with the connected PLC. Compile runs validation
 * and turns the project's rungs into a list of instruction-list strings. Download, launching the
 * simulator and connect-and-compile all compile first and stop on errors. The sync flag compares
 * the PLC's application with the project's. It is recomputed on connect, download, upload and
 * initialize, and on every project change that MainController reports. MainController must be set
 * before commands run, because the project and all messages are reached through it.
 */
using System.Collections.Generic;
using System.Linq;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.Main;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning.Connection.ViewModel;
using JaldeMex.Automation.SoMachineBasic.Business.Helpers;
using JaldeMex.Automation.SoMachineBasic.Business.Resources;
using JaldeMex.Automation.SoMachineBasic.Business.Services.Program;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.ProjectEntities;
using Microsoft.Practices.ServiceLocation;
using PlcDevices;

namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning.Connection
{
    /// <summary>
    /// Compiles the project, connects to a PLC or the simulator and sends it the application.
    /// </summary>
    public class ConnectionController : BaseController<IModuleCommissioningView>
    {
        private MainController _mainController;
        private Plc _connectedPlc;

        public ConnectionController()
        {
            ConnectionDevicesController = new ConnectionDevicesController();
        }

        /// <summary>
        /// The main controller, through which the connection reaches the project.
        /// </summary>
        public MainController MainController
        {
            get { return _mainController; }
            set
            {
                // Setting the controller also registers this connection with it, so CloseExecute
                // can disconnect. It also subscribes to ProjectChanged, so edits recompute the
                // sync flag.
                _mainController = value;
                _mainController.Connection = this;
                _mainController.ProjectChanged += (sender, e) => UpdateSyncWithPlc();
            }
        }

        public ConnectionDevicesController ConnectionDevicesController { get; private set; }

        public ConnectedCpuViewModel SimulatorCpuViewModel
        {
            // Null while no simulator is running.
            get { return PlcNetwork.Simulator == null ? null : ConnectionDevicesController.ViewModelOf(PlcNetwork.Simulator); }
        }

        /// <summary>
        /// The application of the last compile without errors, what Download sends.
        /// </summary>
        public List<string> CompiledApplication { get; private set; }

        private ProjectEntity Project
        {
            get { return MainController == null ? null : MainController.CurrentProject; }
        }

        private static List<string> ApplicationOf(ProjectEntity project)
        {
            // One string per rung, in program order.
            return project.Program.Select(rung => rung.InstructionList).ToList();
        }

        private void Tell(string message)
        {
            if (MainController.AttachedView != null)
                MainController.AttachedView.Display(message, LocalizationResources.dlgRemarkTitle);
        }

        private void UpdateSyncWithPlc()
        {
            // Left unchanged while nothing is connected. A PLC with no application counts as out
            // of sync. For example, the PLC holds ["A","B"] and the project's rungs give
            // ["A","B"], so the flag is true. Editing one rung makes it false.
            if (_connectedPlc != null)
                ApplicationContext.IsSyncWithPlc = _connectedPlc.Application != null && _connectedPlc.Application.SequenceEqual(ApplicationOf(Project));
        }

        #region Compile
        public bool CompileCommandCanExecute(object parameter)
        {
            return Project != null;
        }

        public void CompileCommandExecute(object parameter)
        {
            Compile();
        }

        private bool Compile()
        {
            var programValidationService = ServiceLocator.Current.GetInstance<IProgramValidationService>();
            programValidationService.RunMainValidation();
            // Any validation error clears CompiledApplication, so a failed compile leaves no
            // earlier application behind to download.
            if (programValidationService.Errors.Count > 0)
            {
                CompiledApplication = null;
                Tell(LocalizationResources.CompileErrorsMsg);
                return false;
            }
            // Taken from the project after validation, so it is what Download sends.
            CompiledApplication = ApplicationOf(Project);
            return true;
        }
        #endregion

        #region Connection
        public bool ConnectCommandCanExecute(object parameter)
        {
            return Project != null && ConnectionDevicesController.SelectedDevice != null && !ApplicationContext.IsConnected;
        }

        public void ConnectCommandExecute(object parameter)
        {
            // Connecting sends nothing to the PLC. It only records the selected device and
            // compares its application with the project's.
            _connectedPlc = ConnectionDevicesController.SelectedDevice.Device;
            ApplicationContext.IsConnected = true;
            UpdateSyncWithPlc();
        }

        public void ConnectAndCompileCommandExecute(object parameter)
        {
            // A program with errors shows the compile message and does not connect.
            if (Compile())
                ConnectCommandExecute(parameter);
        }

        public bool DisconnectCommandCanExecute(object parameter)
        {
            return ApplicationContext.IsConnected;
        }

        public void DisconnectCommandExecute()
        {
            _connectedPlc = null;
            ApplicationContext.IsConnected = false;
        }
        #endregion

        #region PLC
        public bool DownloadCommandCanExecute(object parameter)
        {
            return ApplicationContext.IsConnected && !_connectedPlc.IsRunning;
        }

        /// <summary>
        /// Sends the compiled application and the project as metadata.
        /// </summary>
        public void DownloadCommandExecute(object parameter)
        {
            if (!Compile())
                return;
            // The application is sent, then the metadata is forced so that both match the same
            // project state, and then the sync flag is recomputed.
            _connectedPlc.Application = CompiledApplication;
            DownloadMetadataCommandExecute(true);
            UpdateSyncWithPlc();
        }

        public bool UploadCommandCanExecute(object parameter)
        {
            return ApplicationContext.IsConnected;
        }

        /// <summary>
        /// Makes the PLC's metadata the current project.
        /// </summary>
        public void UploadCommandExecute(object parameter)
        {
            // A PLC that never received metadata cannot rebuild a project, so the user is told and
            // nothing changes.
            if (_connectedPlc.Metadata == null)
            {
                Tell(LocalizationResources.NoMetadataMsg);
                return;
            }
            // The project is assigned directly rather than through CloseExecute. The assignment
            // clears the undo history.
            MainController.CurrentProject = ProjectHelper.FromXml<ProjectEntity>(_connectedPlc.Metadata);
            UpdateSyncWithPlc();
        }

        public bool RunCommandCanExecute(object parameter)
        {
            return ApplicationContext.IsConnected && !_connectedPlc.IsRunning;
        }

        public void RunCommandExecute(object parameter)
        {
            _connectedPlc.IsRunning = true;
        }

        public bool StopCommandCanExecute(object parameter)
        {
            return ApplicationContext.IsConnected && _connectedPlc.IsRunning;
        }

        public void StopCommandExecute(object parameter)
        {
            _connectedPlc.IsRunning = false;
        }

        public bool InitializeCommandCanExecute(object parameter)
        {
            return ApplicationContext.IsConnected;
        }

        public void InitializeCommandExecute(object parameter)
        {
            // The PLC's application may change when it is initialized, so the sync flag is
            // recomputed afterwards.
            _connectedPlc.Initialize();
            UpdateSyncWithPlc();
        }

        public bool DownloadSettingsCanExecute(object parameter)
        {
            return ApplicationContext.IsConnected && !_connectedPlc.IsRunning;
        }

        /// <summary>
        /// Sends the CPU's settings without the program.
        /// </summary>
        public void DownloadSettingsExecute(object parameter)
        {
            // Only the CPU's hardware settings are serialized and sent. The program is not sent.
            _connectedPlc.Settings = ProjectHelper.ToXml(Project.HardwareConfiguration.Plc.Cpu);
        }

        public bool DownloadMetadataCommandCanExecute(object parameter)
        {
            return ApplicationContext.IsConnected;
        }

        /// <summary>
        /// Sends the project as metadata; unless forced, only when it changed since the last download.
        /// </summary>
        public void DownloadMetadataCommandExecute(bool force)
        {
            var metadata = ProjectHelper.ToXml(Project);
            // The project's XML is compared with the PLC's last metadata as strings. For example,
            // an unchanged project produces the same XML, so nothing is sent unless force is true.
            if (force || metadata != _connectedPlc.Metadata)
                _connectedPlc.Metadata = metadata;
        }

        public bool BackupOnlineChangesCanExecute(object parameter)
        {
            return ApplicationContext.IsConnected;
        }

        public void BackupOnlineChangesExecute(object parameter)
        {
            // Not forced, so the metadata is sent only when the project's XML differs from the
            // PLC's.
            DownloadMetadataCommandExecute(false);
        }

        public bool AutoApplyCommandCanExecute(object parameter)
        {
            return ApplicationContext.IsConnected && _connectedPlc.IsRunning;
        }
        #endregion

        #region Simulator
        public bool LaunchSimulatorCommandCanExecute(object parameter)
        {
            return Project != null && !ApplicationContext.IsSimuLaunched;
        }

        /// <summary>
        /// Starts the simulator with the project's application and connects to it.
        /// </summary>
        public void LaunchSimulatorCommandExecute(object parameter)
        {
            // A program with errors does not start the simulator.
            if (!Compile())
                return;
            // Any current connection, to a PLC or to a simulator, is dropped before connecting to
            // the new simulator.
            if (ApplicationContext.IsConnected)
                DisconnectCommandExecute();
            // The simulator uses the project's CPU reference and is loaded with the compiled
            // application and the project as metadata before the connection is made.
            var simulator = PlcNetwork.LaunchSimulator(Project.HardwareConfiguration.Plc.Cpu.Reference);
            simulator.Application = CompiledApplication;
            simulator.Metadata = ProjectHelper.ToXml(Project);
            ApplicationContext.IsSimuLaunched = true;
            // Selecting the simulator's view model makes the ConnectCommandExecute call below
            // connect to the simulator.
            ConnectionDevicesController.SelectedDevice = SimulatorCpuViewModel;
            ConnectCommandExecute(parameter);
        }

        public bool StopSimulatorCommandCanExecute(object parameter)
        {
            return ApplicationContext.IsSimuLaunched;
        }

        public void StopSimulatorCommandExecute(object parameter)
        {
            // Disconnects only when the connection is to the simulator, so a connection to a real
            // PLC stays open.
            if (_connectedPlc == PlcNetwork.Simulator)
                DisconnectCommandExecute();
            // The selection is cleared so that ConnectCommandCanExecute cannot target the stopped
            // simulator.
            if (ConnectionDevicesController.SelectedDevice == SimulatorCpuViewModel)
                ConnectionDevicesController.SelectedDevice = null;
            PlcNetwork.StopSimulator();
            ApplicationContext.IsSimuLaunched = false;
        }
        #endregion
    }
}
