namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events
{
    using Microsoft.Practices.Prism.Events;

    /// <summary>
    ///     This event publisher class is to raise an event after Project creation.
    /// </summary>
    public class NewProjectEvent : CompositePresentationEvent<NewProjectEventArgs>
    {
    }
}
