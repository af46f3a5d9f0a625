namespace JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.DeviceEntities
{
    /// <summary>
    /// A device of the hardware configuration, known by its catalogue reference.
    /// </summary>
    public class DeviceObject : BaseEntity
    {
        public string Reference { get; set; }

        public string Name { get; set; }
    }
}
