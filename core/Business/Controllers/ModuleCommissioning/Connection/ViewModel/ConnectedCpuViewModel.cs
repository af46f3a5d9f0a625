using Microsoft.Practices.Prism.ViewModel;
using PlcDevices;

namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning.Connection.ViewModel
{
    /// <summary>
    /// A PLC that can be connected to, as the device list shows it.
    /// </summary>
    public class ConnectedCpuViewModel : NotificationObject
    {
        private string _reference;
        private string _exposedName;
        private string _ipAddress;

        public ConnectedCpuViewModel(Plc device)
        {
            Device = device;
            Update();
        }

        public Plc Device { get; private set; }

        public string Reference
        {
            get { return _reference; }
            set
            {
                if (_reference == value)
                    return;
                _reference = value;
                RaisePropertyChanged("Reference");
            }
        }

        public string ExposedName
        {
            get { return _exposedName; }
            set
            {
                if (_exposedName == value)
                    return;
                _exposedName = value;
                RaisePropertyChanged("ExposedName");
            }
        }

        /// <summary>
        /// The address last read from the device, null for one attached by USB.
        /// </summary>
        public string IpAddress
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
                RaisePropertyChanged("IpAddress");
            }
        }

        /// <summary>
        /// Reads the device's identity and address again.
        /// </summary>
        public void Update()
        {
            Reference = Device.Reference;
            ExposedName = Device.Name;
            IpAddress = Device.IpAddress;
        }

        public override string ToString()
        {
            return ExposedName + " (" + Reference + ")";
        }
    }

    /// <summary>
    /// A PLC attached by USB.
    /// </summary>
    public class SerialCpuViewModel : ConnectedCpuViewModel
    {
        public SerialCpuViewModel(Plc device)
            : base(device)
        {
        }
    }
}
