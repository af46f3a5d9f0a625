/*
 * Keeps an observable list of modems and the selected one, and adds or replaces entries from a
 * modem object passed as a command parameter. Both commands store a fresh copy built by CopyOf,
 * never the parameter itself, and then select that copy.
 */
using System.Collections.ObjectModel;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.DeviceEntities;
using Microsoft.Practices.Prism.ViewModel;

namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning.Connection
{
    /// <summary>
    /// The modems and the selected one; the commands take the modem that the view edits.
    /// </summary>
    public class ModemDevicesController : NotificationObject
    {
        private ModemEntity _selectedModem;

        public ModemDevicesController()
        {
            Modems = new ObservableCollection<ModemEntity>();
        }

        public ObservableCollection<ModemEntity> Modems { get; private set; }

        public ModemEntity SelectedModem
        {
            get { return _selectedModem; }
            set
            {
                _selectedModem = value;
                RaisePropertyChanged("SelectedModem");
            }
        }

        /// <summary>
        /// Returns null unless the parameter is a ModemEntity whose Name and PhoneNumber both hold
        /// non-blank text. Otherwise it returns a new entity with just those two values, so later
        /// edits to the view's object leave the list unchanged.
        /// </summary>
        private static ModemEntity CopyOf(object parameter)
        {
            var modem = parameter as ModemEntity;
            return modem == null || string.IsNullOrWhiteSpace(modem.Name) || string.IsNullOrWhiteSpace(modem.PhoneNumber)
                ? null
                : new ModemEntity { Name = modem.Name, PhoneNumber = modem.PhoneNumber };
        }

        public bool AddModemCommandCanExecute(object parameter)
        {
            return CopyOf(parameter) != null;
        }

        public void AddModemCommandExecute(object parameter)
        {
            var modem = CopyOf(parameter);
            Modems.Add(modem);
            SelectedModem = modem;
        }

        public bool ModifyModemCommandCanExecute(object parameter)
        {
            return SelectedModem != null && CopyOf(parameter) != null;
        }

        public void ModifyModemCommandExecute(object parameter)
        {
            var modem = CopyOf(parameter);
            // Replaces the selected entry at its own index, which keeps the list order. The new
            // copy then becomes the selection, because the old object is no longer in the list.
            Modems[Modems.IndexOf(SelectedModem)] = modem;
            SelectedModem = modem;
        }
    }
}
