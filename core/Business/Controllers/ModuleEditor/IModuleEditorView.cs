namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleEditor
{
    /// <summary>
    /// The view of a module editor.
    /// </summary>
    public interface IModuleEditorView
    {
    }
}
