namespace JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.SerialLine
{
    /// <summary>
    /// A device that the serial line IO scanner polls.
    /// </summary>
    public class SerialLineIoScannerDeviceEntity : BaseEntity
    {
    }
}
