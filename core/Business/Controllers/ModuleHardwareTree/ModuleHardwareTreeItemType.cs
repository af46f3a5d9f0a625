namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleHardwareTree
{
    /// <summary>
    /// The kind of item that the hardware tree selects.
    /// </summary>
    public enum ModuleHardwareTreeItemType
    {
        PLC
    }
}
