using System;
using Microsoft.Practices.Prism.Events;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events.Connection
{
    /// <summary>
    /// This event publisher class is to raise an event whenever a device is connected or disconnected.
    /// </summary>
    public class ConnectionStateChangedEvent : CompositePresentationEvent<ConnectionStateChangedEventArgs>
    {
    }

    /// <summary>
    /// This class represents event parameters on the ConnectionStateChanged event.
    /// </summary>
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// boolean to inform if a connection to a device is established or not.
        /// </summary>
        public bool Connected { get; set; }
    }
}
