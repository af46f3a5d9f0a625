/*
 * Holds a modem's name and phone number as an entity.
 */
namespace JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.DeviceEntities
{
    public class ModemEntity : BaseEntity
    {
        public string Name { get; set; }

        public string PhoneNumber { get; set; }
    }
}
