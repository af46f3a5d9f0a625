/*
 * Tests of editing in the workspace: copy and paste, cut with undo and redo, undo suspended while
 * connected, validation suspended by the user, and compiling. Rungs turns the program into its
 * instruction-list strings, so an assertion compares the whole program in order. Validation
 * fetches the program validation service from the global service locator, so its flags and errors
 * can be checked after presenter commands.
 */
using System.Linq;
using JaldeMex.Automation.SoMachineBasic.Business.Common;
using JaldeMex.Automation.SoMachineBasic.Business.Services.Program;
using JaldeMex.Automation.SoMachineBasic.Common.CommonCore.UndoRedo;
using JaldeMex.Automation.SoMachineBasic.Common.CommonResources;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Common;
using Microsoft.Practices.ServiceLocation;
using Xunit;

namespace Tests
{
    public class WorkspaceTests : ProgramTest
    {
        /// <summary>
        /// Computed on every read, so it reflects the program after the latest command.
        /// </summary>
        private string[] Rungs
        {
            get { return Presenter.CurrentProject.Program.Select(r => r.InstructionList).ToArray(); }
        }

        private static IProgramValidationService Validation
        {
            get { return ServiceLocator.Current.GetInstance<IProgramValidationService>(); }
        }

        [Fact]
        public void CopyThenPasteAddsTheRungAfterTheSelection()
        {
            NewProject("LD %I0.0", "ST %Q0.0");
            // The copy tooltip is the base tooltip text filled in with the localized word for a
            // rung.
            Assert.Equal(string.Format(LocalizationResources.BaseTooltipCopy, LocalizationResources.Rung), Presenter.TooltipCopy);
            CopyAndPaste();
            // The copy of the first rung goes directly after it, and the paste marks the project
            // modified.
            Assert.Equal(new[] { "LD %I0.0", "LD %I0.0", "ST %Q0.0" }, Rungs);
            Assert.True(Presenter.CurrentProject.IsModified);
        }

        [Fact]
        public void UndoAndRedoFollowTheHistory()
        {
            NewProject("LD %I0.0", "ST %Q0.0");
            // A fresh project has no undo history.
            Assert.False(Presenter.UndoCanExecute());
            // Running every available cut service removes the first rung here and leaves only "ST
            // %Q0.0".
            foreach (var copyService in CopyManager.AvailableCutServices())
                copyService.Cut();
            Assert.Equal(new[] { "ST %Q0.0" }, Rungs);

            Presenter.UndoExecute();
            Assert.Equal(new[] { "LD %I0.0", "ST %Q0.0" }, Rungs);
            Assert.True(Presenter.RedoCanExecute());
            Presenter.RedoExecute();
            Assert.Equal(new[] { "ST %Q0.0" }, Rungs);

            Presenter.UndoExecute();
            // After the undo, index 1 is the "ST %Q0.0" rung again.
            Workspace.SelectedRung = Presenter.CurrentProject.Program[1];
            CopyAndPaste();
            // A new edit after an undo clears the redo history, and closing the project then
            // clears the undo history as well.
            Assert.False(Presenter.RedoCanExecute());
            Presenter.CloseExecute(null, Connection);
            Assert.False(Presenter.UndoCanExecute());
        }

        [Fact]
        public void ConnectingSuspendsUndoOnlyForAnInstructionListRung()
        {
            NewProject("LD %I0.0");
            // While connected with an instruction-list rung, undo is suspended with the reason
            // CommunicationLaunched. Once the rung is marked as ladder, connecting leaves undo
            // available.
            Context.IsConnected = true;
            Assert.True(Presenter.SuspendUndoRedo);
            Assert.Equal(SuspendReason.CommunicationLaunched, Presenter.SuspendReason);
            Context.IsConnected = false;
            Assert.False(Presenter.SuspendUndoRedo);

            Presenter.CurrentProject.Program[0].IsLadder = true;
            Context.IsConnected = true;
            Assert.False(Presenter.SuspendUndoRedo);
            Context.IsConnected = false;
        }

        [Fact]
        public void ResumingValidationFindsTheErrorsMadeWhileSuspended()
        {
            NewProject(string.Empty);
            // Suspending compilation asks a question: Cancel leaves validation running, and Ok
            // suspends it and disables the validation button.
            View.Answer = UserNotification.QuestionResponses.Cancel;
            Presenter.SuspendCompilationCommand.Execute(true);
            Assert.False(Validation.UserSuspendValidation);

            View.Answer = UserNotification.QuestionResponses.Ok;
            Presenter.SuspendCompilationCommand.Execute(true);
            Assert.True(Validation.UserSuspendValidation);
            Assert.False(Presenter.IsValidationButtonEnabled);
            // The empty rung and its pasted copy are not checked while validation is suspended;
            // resuming checks both, which gives two errors.
            CopyAndPaste();
            Assert.Empty(Validation.Errors);

            Presenter.SuspendCompilationCommand.Execute(false);
            Assert.Equal(2, Validation.Errors.Count);
            Assert.True(Presenter.IsValidationButtonEnabled);
        }

        [Fact]
        public void CompilingKeepsAnApplicationOnlyWithoutErrors()
        {
            // The blank second rung is an error, so compiling leaves no application and shows one
            // message. After the rung is fixed, the compiled application holds both rungs in
            // order.
            NewProject("LD %I0.0", " ");
            Assert.True(Presenter.CompileProgramCommand.CanExecute(null));
            Presenter.CompileProgramCommand.Execute(null);
            Assert.Null(Connection.CompiledApplication);
            Assert.Single(View.Displayed);

            Presenter.CurrentProject.Program[1].InstructionList = "ST %Q0.0";
            Presenter.CompileProgramCommand.Execute(null);
            Assert.Equal(new[] { "LD %I0.0", "ST %Q0.0" }, Connection.CompiledApplication);
        }
    }
}
