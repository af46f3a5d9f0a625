using System;
using Microsoft.Practices.Prism.Events;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleEditor;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleHardwareTree;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.DeviceEntities;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.SerialLine;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events.HardwareTree
{
    /// <summary>
    ///     This event publisher is to raise an event when the selection of the current HardwareTreeView Item has changed
    ///     so that the current ModuleEditor and the current DiagnosticViewer are synchronized.
    /// </summary>
    public class CurrentConfigurationItemChangeEvent : CompositePresentationEvent<CurrentConfigurationItemChangeEventArgs
        >
    {
    }
    
    /// <summary>
    ///     This class represents event parameters on the CurrentConfigurationItemChange event.
    /// </summary>
    public class CurrentConfigurationItemChangeEventArgs : EventArgs
    {
        /// <summary>
        /// the deviceObject which is to be configured.
        /// </summary>
        public DeviceObject Device { get; set; }

        /// <summary>
        /// the corresponding hardware item type.
        /// </summary>
        public ModuleHardwareTreeItemType Type { get; set; }

        /// <summary>
        /// the controller who notifies the change.
        /// </summary>
        public BaseController<IModuleEditorView> Sender { get; set; }

        /// <summary>
        /// the serial line port number.
        /// </summary>
        public int SerialLinePortNumber { get; set; }

        /// <summary>
        /// the selected serial line IO Scanner device entity.
        /// </summary>
        public SerialLineIoScannerDeviceEntity SelectedDevice { get; set; }

        /// <summary>
        /// indicate whther ModuleEditor refresh or not.
        /// </summary>
        public bool DoRefreshModuleEditor { get; set; }
    }
}
