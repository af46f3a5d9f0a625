namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning
{
    /// <summary>
    /// The commissioning panel's view.
    /// </summary>
    public interface IModuleCommissioningView
    {
    }
}
