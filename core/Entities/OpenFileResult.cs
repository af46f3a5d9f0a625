/*
 * Names the three ways that opening a file can end.
 */
namespace JaldeMex.Automation.SoMachineBasic.Entities
{
    public enum OpenFileResult
    {
        Success,
        Failure,
        Canceled
    }
}
