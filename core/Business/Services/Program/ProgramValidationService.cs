/*
 * Checks the current project's program rung by rung and adds an error message for each rung whose
 * instruction list is empty or only whitespace. The results go to an observable collection that is
 * emptied at the start of every run, so it holds only the last run's findings.
 */
using System.Collections.ObjectModel;
using JaldeMex.Automation.SoMachineBasic.Business.Common;
using JaldeMex.Automation.SoMachineBasic.Business.Resources;

namespace JaldeMex.Automation.SoMachineBasic.Business.Services.Program
{
    public interface IProgramValidationService
    {
        /// <summary>
        /// While true, the changes to the program are not validated.
        /// </summary>
        bool UserSuspendValidation { get; set; }

        ObservableCollection<string> Errors { get; }

        void RunMainValidation();
    }

    /// <summary>
    /// Checks every rung of the current project and keeps the errors it finds.
    /// </summary>
    public class ProgramValidationService : IProgramValidationService
    {
        public ProgramValidationService()
        {
            Errors = new ObservableCollection<string>();
        }

        public bool UserSuspendValidation { get; set; }

        public ObservableCollection<string> Errors { get; private set; }

        public void RunMainValidation()
        {
            Errors.Clear();
            var project = SoMachineBasicContext.Instance.MainController.CurrentProject;
            // With no project open, the run ends with Errors left empty.
            if (project == null)
                return;
            for (var index = 0; index < project.Program.Count; index++)
            {
                // The message uses the one-based position, so the first rung, at index 0, is
                // reported as rung 1.
                if (string.IsNullOrWhiteSpace(project.Program[index].InstructionList))
                    Errors.Add(string.Format(LocalizationResources.EmptyRungError, index + 1));
            }
        }
    }
}
