using System.Collections.Generic;
using System.Linq;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning.Connection.ViewModel;
using Microsoft.Practices.Prism.ViewModel;
using PlcDevices;

namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning.Connection
{
    /// <summary>
    /// The PLCs that can be connected to, the selected one, and the controllers of the network, the
    /// remote addresses and the modems.
    /// </summary>
    public class ConnectionDevicesController : NotificationObject
    {
        private readonly Dictionary<Plc, ConnectedCpuViewModel> _viewModels = new Dictionary<Plc, ConnectedCpuViewModel>();
        private ConnectedCpuViewModel _selectedDevice;

        public ConnectionDevicesController()
        {
            ModemDevicesController = new ModemDevicesController();
            NetManageController = new NetManageController(this);
            RemoteIpAddressesController = new RemoteIpAddressesController(this);
            PlcNetwork.Changed += (sender, e) => Refresh();
            Refresh();
        }

        public ModemDevicesController ModemDevicesController { get; private set; }

        public NetManageController NetManageController { get; private set; }

        public RemoteIpAddressesController RemoteIpAddressesController { get; private set; }

        /// <summary>
        /// The PLCs attached by USB, and the simulator while it is launched.
        /// </summary>
        public List<ConnectedCpuViewModel> FilteredLocalDevices { get; private set; }

        /// <summary>
        /// The PLCs on the network, and those at the remote addresses.
        /// </summary>
        public List<ConnectedCpuViewModel> FilteredEthernetDevices { get; private set; }

        public ConnectedCpuViewModel SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                _selectedDevice = value;
                RaisePropertyChanged("SelectedDevice");
            }
        }

        /// <summary>
        /// The PLC's view model, the same one each time.
        /// </summary>
        public ConnectedCpuViewModel ViewModelOf(Plc device)
        {
            ConnectedCpuViewModel viewModel;
            if (!_viewModels.TryGetValue(device, out viewModel))
            {
                viewModel = device.IpAddress == null && device != PlcNetwork.Simulator ? new SerialCpuViewModel(device) : new ConnectedCpuViewModel(device);
                _viewModels.Add(device, viewModel);
            }
            viewModel.Update();
            return viewModel;
        }

        public void Refresh()
        {
            var localDevices = PlcNetwork.Attached.ToList();
            if (PlcNetwork.Simulator != null)
                localDevices.Add(PlcNetwork.Simulator);
            FilteredLocalDevices = localDevices.Select(ViewModelOf).ToList();
            FilteredEthernetDevices = PlcNetwork.Network
                .Concat(RemoteIpAddressesController.RemoteIpAddresses.Select(PlcNetwork.Find).Where(device => device != null))
                .Distinct()
                .Select(ViewModelOf)
                .ToList();
            RaisePropertyChanged("FilteredLocalDevices");
            RaisePropertyChanged("FilteredEthernetDevices");
        }
    }
}
