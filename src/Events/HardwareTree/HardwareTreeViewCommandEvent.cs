using Microsoft.Practices.Prism.Events;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events.HardwareTree
{
    /// <summary>
    ///     This event publisher is to raise an event when a command is requested on the HardwareTreeView.
    /// </summary>
    public class HardwareTreeViewCommandEvent : CompositePresentationEvent<HardwareTreeViewCommandEventArgs>
    {
    }
}
