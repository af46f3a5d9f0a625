/*
 * Gathers the business layer's user-facing strings as constants, so their values are fixed at
 * compile time in every caller.
 */
namespace JaldeMex.Automation.SoMachineBasic.Business.Resources
{
    /// <summary>
    /// The business layer's strings, in English. A base with {0} takes the element it names.
    /// </summary>
    public static class LocalizationResources
    {
        public const string ValidationContinueQuestionMsg = "The program will not be validated until validation is resumed. Continue?";
        public const string dlgRemarkTitle = "Remark";
        public const string dlgErrorTitle = "Error";
        public const string dlgQuestionTitle = "Question";
        public const string OpenFileErrorMsg = "The project file {0} cannot be opened.";
        public const string SaveChangesQuestionMsg = "The project has unsaved changes. Save them?";
        public const string CompileErrorsMsg = "The program has errors; nothing was compiled.";
        public const string NoMetadataMsg = "The PLC holds no project.";
        /// <summary>
        /// ProgramValidationService fills {0} with the rung's one-based position.
        /// </summary>
        public const string EmptyRungError = "Rung {0} has no instruction.";
        public const string DefaultExampleName = "Example";
        public const string DefaultControllerName = "MyController";
    }
}
