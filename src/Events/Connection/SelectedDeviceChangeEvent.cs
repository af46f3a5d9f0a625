/*
 * Declares a Prism event whose payload holds the selected connected CPU view model, so it can be
 * published and subscribed through the event aggregator.
 */
using System;
using Microsoft.Practices.Prism.Events;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning.Connection.ViewModel;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events.Connection
{
    public class SelectedDeviceChangeEvent : CompositePresentationEvent<SelectedDeviceChangeEventArgs>
    {
    }

    public class SelectedDeviceChangeEventArgs : EventArgs
    {
        /// <summary>
        /// the CPU selected.
        /// </summary>
        public ConnectedCpuViewModel SelectedCpu { get; set; }

   }
}
