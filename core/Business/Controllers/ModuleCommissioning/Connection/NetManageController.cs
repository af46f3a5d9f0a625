/*
 * Acts on the device selected in the ConnectionDevicesController it is given: it re-reads or
 * changes the address of an Ethernet PLC and starts the LEDs flashing. The address commands go
 * through SelectedEthernetDevice, which yields null for a device without an IP address, so they
 * are disabled for USB devices. The LED command accepts any selection.
 */
using System.Globalization;
using System.Linq;
using JaldeMex.Automation.SoMachineBasic.Business.Common;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning.Connection.ViewModel;

namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning.Connection
{
    /// <summary>
    /// The selected Ethernet PLC's address and the PLC's LEDs.
    /// </summary>
    public class NetManageController
    {
        private readonly ConnectionDevicesController _connectionDevicesController;

        public NetManageController(ConnectionDevicesController connectionDevicesController)
        {
            _connectionDevicesController = connectionDevicesController;
        }

        private ConnectedCpuViewModel SelectedEthernetDevice
        {
            get
            {
                var device = _connectionDevicesController.SelectedDevice;
                return device != null && device.Device.IpAddress != null ? device : null;
            }
        }

        /// <summary>
        /// Whether the text is a well-formed IPv4 address.
        /// </summary>
        public static bool IsIpAddress(object text)
        {
            var address = text as string;
            var parts = address == null ? new string[0] : address.Split('.');
            byte part;
            return parts.Length == 4 && parts.All(p => byte.TryParse(p, NumberStyles.None, CultureInfo.InvariantCulture, out part));
        }

        public bool RefreshRemoteIpCommandCanExecute(object parameter)
        {
            return SelectedEthernetDevice != null;
        }

        public void RefreshRemoteIpCommandExecute(object parameter)
        {
            // Overwrites the view model's address with the device's current one. The setter raises
            // PropertyChanged even when the value is the same, so the view is refreshed.
            SelectedEthernetDevice.IpAddress = SelectedEthernetDevice.Device.IpAddress;
        }

        public bool ChangeRemoteIpCommandCanExecute(object parameter)
        {
            return IsIpAddress(parameter) && SelectedEthernetDevice != null && !SoMachineBasicContext.Instance.ApplicationContext.IsConnected;
        }

        public void ChangeRemoteIpCommandExecute(object parameter)
        {
            // Writes to the device only; the view model's IpAddress keeps the old value until its
            // Update runs.
            SelectedEthernetDevice.Device.IpAddress = (string)parameter;
        }

        public bool StartFlashingLedsCommandCanExecute(object parameter)
        {
            return _connectionDevicesController.SelectedDevice != null;
        }

        public void StartFlashingLedsCommandExecute(object parameter)
        {
            _connectionDevicesController.SelectedDevice.Device.IsFlashingLeds = true;
        }
    }
}
