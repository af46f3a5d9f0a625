using System;
using Microsoft.Practices.Prism.Events;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleEditor.ViewModels;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events.HardwareTree
{
    /// <summary>
    ///     This event publisher is to raise an event when the current configuration item has been updated.
    /// </summary>
    public class CurrentConfigurationItemUpdateEvent : CompositePresentationEvent<CurrentConfigurationItemUpdateEventArgs
        >
    {
    }

    /// <summary>
    ///     This class represents event parameters on the CurrentConfigurationItemUpdate event.
    /// </summary>
    public class CurrentConfigurationItemUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// This is a public field, not a property, so WPF bindings cannot target it. Set it
        /// directly before publishing.
        /// </summary>
        public IoScannerDeviceViewModel SelectedDeviceEntityViewModel;
    }
}
