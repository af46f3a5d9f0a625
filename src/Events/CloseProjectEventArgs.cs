using System.ComponentModel;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events
{
    /// <summary>
    /// This class represents event parameters on the CloseProject action.
    /// </summary>
    /// <remarks>
    /// It's used for cancellation mechanism.
    /// </remarks>
    public class CloseProjectEventArgs : CancelEventArgs
    {
        
    }
}
