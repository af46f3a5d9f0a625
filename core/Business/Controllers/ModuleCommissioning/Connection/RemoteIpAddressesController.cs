/*
 * Holds the IP addresses the user typed in. After each addition it makes the owning
 * ConnectionDevicesController rebuild its Ethernet list, which includes the PLCs found at these
 * addresses.
 */
using System.Collections.ObjectModel;

namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning.Connection
{
    /// <summary>
    /// The addresses of remote PLCs that the user added.
    /// </summary>
    public class RemoteIpAddressesController
    {
        private readonly ConnectionDevicesController _connectionDevicesController;

        public RemoteIpAddressesController(ConnectionDevicesController connectionDevicesController)
        {
            _connectionDevicesController = connectionDevicesController;
            // Created here because the owner's constructor calls Refresh, which reads this
            // collection, right after building this controller.
            RemoteIpAddresses = new ObservableCollection<string>();
        }

        public ObservableCollection<string> RemoteIpAddresses { get; private set; }

        public bool AddRemoteIpCommandCanExecute(object parameter)
        {
            return NetManageController.IsIpAddress(parameter) && !RemoteIpAddresses.Contains((string)parameter);
        }

        public void AddRemoteIpCommandExecute(object parameter)
        {
            RemoteIpAddresses.Add((string)parameter);
            _connectionDevicesController.Refresh();
        }
    }
}
