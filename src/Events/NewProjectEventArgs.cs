using System;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events
{
    /// <summary>
    ///     This class represents event parameters on the NewProject event.
    /// </summary>
    public class NewProjectEventArgs : EventArgs
    {
        
    }
}
