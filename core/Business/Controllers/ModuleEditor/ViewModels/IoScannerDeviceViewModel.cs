namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleEditor.ViewModels
{
    /// <summary>
    /// An IO scanner device as a module editor shows it.
    /// </summary>
    public class IoScannerDeviceViewModel
    {
    }
}
