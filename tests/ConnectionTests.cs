/*
 * Drives the connection features through MainPresenter and ConnectionPresenter against in-process
 * PLCs from PlcNetwork: connect and compile, download, run, init, upload, the simulator, device
 * order, IP addresses and modems. Each test starts from the fresh program that ProgramTest builds,
 * adds PLCs with Attach, and then asserts on the PLC object, the presenter state, the sync label
 * or the messages the test view received. The Call commands of MainPresenter are checked against
 * ConnectionPresenter's own commands, which differ in when they can run.
 */
using System.Linq;
using JaldeMex.Automation.SoMachineBasic.Business.Helpers;
using JaldeMex.Automation.SoMachineBasic.Business.Resources;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.DeviceEntities;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.ProjectEntities;
using PlcDevices;
using Xunit;
using CommonResources = JaldeMex.Automation.SoMachineBasic.Common.CommonResources.LocalizationResources;

namespace Tests
{
    public class ConnectionTests : ProgramTest
    {
        /// <summary>
        /// Single throws unless exactly one device is listed, so this helper expects no other PLC
        /// to be attached beforehand.
        /// </summary>
        private Plc ConnectableProject(string name = "Bench")
        {
            NewProject("LD %I0.0");
            var plc = Attach(PlcNetwork.Attached, name);
            Presenter.SelectedDevice = Presenter.ConnectedCpuViewModels.Single();
            return plc;
        }

        [Fact]
        public void DownloadAndRunPutTheApplicationInThePlcUntilItIsEdited()
        {
            var plc = ConnectableProject();
            Presenter.CallConnectAndCompileCommand.Execute(null);
            Assert.True(Presenter.IsConnected);
            // Right after connecting, the PLC holds no application yet, so the project and the PLC
            // differ.
            Assert.Equal(CommonResources.NotEqualLabel, Connection.SyncStatus);

            // The presenter's download command needs this tab to be current, as the toggle test
            // below also shows.
            Presenter.CurrentTabItem = "commissioningTask";
            Presenter.CallDownloadCommand.Execute(null);
            // Stop stays disabled after the download, because Run has not started the PLC yet.
            Assert.False(Presenter.CallStopCommand.CanExecute(null));
            Presenter.CallRunCommand.Execute(null);
            Assert.True(plc.IsRunning);
            // After Run, the PLC holds exactly the one rung, and the status turns to Equal.
            Assert.Equal(new[] { "LD %I0.0" }, plc.Application);
            Assert.Equal(CommonResources.EqualLabel, Connection.SyncStatus);
            Assert.False(Presenter.CallDownloadCommand.CanExecute(null));
            Assert.True(Connection.AutoApplyCommand.CanExecute(null));

            // Copying and pasting the selected rung makes the project two rungs long, so it
            // differs from the PLC again; the backup then writes both rungs into the PLC's
            // metadata, which ProjectHelper.FromXml reads back.
            CopyAndPaste();
            Assert.Equal(CommonResources.NotEqualLabel, Connection.SyncStatus);
            Connection.BackupOnlineChangesCommand.Execute(null);
            Assert.Equal(2, ProjectHelper.FromXml<ProjectEntity>(plc.Metadata).Program.Count);
            // Init puts the PLC back in its out-of-box state, stopped and with no application.
            Presenter.CallInitCommand.Execute(null);
            Assert.False(plc.IsRunning);
            Assert.Null(plc.Application);
        }

        [Fact]
        public void ConnectOrDisconnectTogglesAndDownloadNeedsTheCommissioningTab()
        {
            ConnectableProject();
            Presenter.ConnectOrDisconnectCommand.Execute(null);
            Assert.True(Presenter.IsConnected);
            Assert.True(Connection.DownloadCommand.CanExecute(null));
            // The connection's own download is enabled here while the presenter's is not, because
            // the current tab is not the commissioning one.
            Assert.False(Presenter.CallDownloadCommand.CanExecute(null));
            Presenter.ConnectOrDisconnectCommand.Execute(null);
            Assert.False(Presenter.IsConnected);
        }

        [Fact]
        public void UploadMakesThePlcsProjectCurrentOrTellsThatItHasNone()
        {
            ConnectableProject();
            var project = Presenter.CurrentProject;
            // Uploading from a PLC that has no metadata leaves the same project object current and
            // shows NoMetadataMsg once.
            Connection.ConnectCommand.Execute(null);
            Connection.UploadCommand.Execute(null);
            Assert.Same(project, Presenter.CurrentProject);
            Assert.Equal(new[] { LocalizationResources.NoMetadataMsg }, View.Displayed);

            // After a download the PLC holds the project, so the upload builds a new ProjectEntity
            // with the same rung, and the status is in sync.
            Connection.DownloadCommand.Execute(null);
            Connection.UploadCommand.Execute(null);
            Assert.NotSame(project, Presenter.CurrentProject);
            Assert.Equal("LD %I0.0", Presenter.CurrentProject.Program.Single().InstructionList);
            Assert.Equal(CommonResources.EqualLabel, Connection.SyncStatus);
        }

        [Fact]
        public void TheSimulatorIsADeviceWhileItIsLaunched()
        {
            NewProject("LD %I0.0");
            // Launching the simulator also connects and puts the project's application into it,
            // and the simulator joins the listed devices; stopping it disconnects and empties the
            // list.
            Presenter.StartOrStopSimulatorCommand.Execute(null);
            Assert.True(Presenter.IsSimulatorLaunched);
            Assert.True(Presenter.IsConnected);
            Assert.Contains(Connection.SimulatorCpuViewModel, Presenter.ConnectedCpuViewModels);
            Assert.Equal(new[] { "LD %I0.0" }, PlcNetwork.Simulator.Application);

            Presenter.StartOrStopSimulatorCommand.Execute(null);
            Assert.False(Presenter.IsSimulatorLaunched);
            Assert.False(Presenter.IsConnected);
            Assert.Empty(Presenter.ConnectedCpuViewModels);
        }

        [Fact]
        public void LocalDevicesComeBeforeEthernetOnes()
        {
            // The PLCs are attached in the opposite order, so the listed order comes from the kind
            // of PLC and not from when each was added.
            Attach(PlcNetwork.Network, "Line", "127.0.0.2");
            Attach(PlcNetwork.Attached, "Bench");
            Assert.Equal(new[] { "Bench", "Line" }, Presenter.ConnectedCpuViewModels.Select(d => d.ExposedName));
        }

        [Fact]
        public void TheSelectedPlcsAddressChangesAndIsReadBack()
        {
            var plc = Attach(PlcNetwork.Network, "Line", "127.0.0.2");
            var device = Presenter.ConnectedCpuViewModels.Single();
            Presenter.SelectedDevice = device;
            // An address with only three parts is refused.
            Assert.False(Connection.ChangeRemoteIpCommand.CanExecute("127.0.0"));
            Connection.ChangeRemoteIpCommand.Execute("127.0.0.3");
            // The change goes to the PLC, and the device keeps showing the old address until the
            // refresh reads the new one back.
            Assert.Equal("127.0.0.2", device.IpAddress);
            Connection.RefreshRemoteIpCommand.Execute(null);
            Assert.Equal("127.0.0.3", device.IpAddress);
            Connection.StartFlashingLedsCommand.Execute(null);
            Assert.True(plc.IsFlashingLeds);
        }

        [Fact]
        public void ARemoteAddressAddsItsPlcOnceAndOnlyWhenWellFormed()
        {
            // A remote PLC is not listed until its address is added by hand.
            Attach(PlcNetwork.Remote, "Remote", "127.0.0.4");
            Assert.Empty(Presenter.ConnectedCpuViewModels);
            // A part above 255 or a fifth part is refused, and an address that was already added
            // cannot be added a second time.
            Assert.False(Connection.AddRemoteIpCommand.CanExecute("127.0.0.256"));
            Assert.False(Connection.AddRemoteIpCommand.CanExecute("127.0.0.4.1"));
            Connection.AddRemoteIpCommand.Execute("127.0.0.4");
            Assert.False(Connection.AddRemoteIpCommand.CanExecute("127.0.0.4"));
            Assert.Equal("Remote", Presenter.ConnectedCpuViewModels.Single().ExposedName);
        }

        [Fact]
        public void AnAddedModemCanBeModified()
        {
            var modems = Connection.ConnectionDevicesController.ModemDevicesController;
            // Adding a modem needs a phone number, so an empty one is refused.
            Assert.False(Connection.AddModemCommand.CanExecute(new ModemEntity { Name = "Site", PhoneNumber = "" }));
            Connection.AddModemCommand.Execute(new ModemEntity { Name = "Site", PhoneNumber = "0102" });
            // Modifying with the same name, Site, updates the number of the selected modem, which
            // is also the last one in the list.
            Connection.ModifyModemCommand.Execute(new ModemEntity { Name = "Site", PhoneNumber = "0304" });
            Assert.Equal("0304", modems.SelectedModem.PhoneNumber);
            Assert.Same(modems.SelectedModem, modems.Modems.Last());
        }
    }
}
