namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Common
{
    /// <summary>
    /// A presenter of the program.
    /// </summary>
    public interface IBasePresenter
    {
    }
}
