namespace JaldeMex.Automation.SoMachineBasic.Entities
{
    /// <summary>
    /// Base of the entities that a project file holds.
    /// </summary>
    public abstract class BaseEntity
    {
    }
}
