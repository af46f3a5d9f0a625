using System;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events
{
    /// <summary>
    /// This class represents event parameters on the CloseProject event.
    /// </summary>
    public class ProjectClosedEventArgs : EventArgs
    {
        
    }
}
