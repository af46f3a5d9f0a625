/*
 * Tests of the project file lifecycle on the main presenter: creating, saving, closing and
 * reopening projects, failed opens, recent projects and a forced close. Most tests start from
 * NewProject and drive the presenter's Execute methods. Before a command, a test sets the view's
 * FileToSave, FileToOpen or Answer to supply a path or a reply to a question. Afterwards it checks
 * CurrentProject and the messages gathered in View.Displayed.
 */
using System.IO;
using JaldeMex.Automation.SoMachineBasic.Business.Common;
using JaldeMex.Automation.SoMachineBasic.Business.Helpers;
using JaldeMex.Automation.SoMachineBasic.Entities;
using Xunit;

namespace Tests
{
    public class ProjectFileTests : ProgramTest
    {
        [Fact]
        public void TheStartJoinsThePresenterToTheWorkspace()
        {
            // Reading the flag, running the hide command and checking that the flag changed shows
            // that the presenter's command reaches the shared Workspace.
            var shown = Workspace.IsRungsInformationsShown;
            Presenter.HideRungsInformationsCommand.Execute(null);
            Assert.NotEqual(shown, Workspace.IsRungsInformationsShown);
        }

        [Fact]
        public void ANewProjectSavedAndOpenedAgainHasTheSameCpu()
        {
            NewProject();
            var cpu = Presenter.CurrentProject.HardwareConfiguration.Plc.Cpu;
            Assert.False(string.IsNullOrEmpty(cpu.Reference));
            View.FileToSave = Path.Combine(Folder, "saved.plcx");
            Presenter.SaveExecute((object)null);
            Presenter.CloseExecute(null, Connection);
            Assert.Null(Presenter.CurrentProject);

            // FileToOpen is not set yet, so OpenExecute loads nothing and CurrentProject stays
            // null; the second call loads the file only after FileToOpen points at the saved file.
            Presenter.OpenExecute((object)null);
            Assert.Null(Presenter.CurrentProject);
            View.FileToOpen = View.FileToSave;
            Presenter.OpenExecute((object)null);
            Assert.Equal(cpu.Reference, Presenter.CurrentProject.HardwareConfiguration.Plc.Cpu.Reference);
            // The reopened project keeps the full path it was loaded from.
            Assert.Equal(View.FileToSave, Presenter.CurrentProject.File.FullName);
        }

        [Fact]
        public void ClosingUnsavedChangesAsksAndCancelKeepsTheProject()
        {
            NewProject("LD %I0.0");
            // The paste leaves unsaved changes, so closing asks a question: Cancel makes
            // CloseExecute return false and keeps the project, while No discards the changes and
            // returns true.
            CopyAndPaste();
            View.Answer = UserNotification.QuestionResponses.Cancel;
            Assert.False(Presenter.CloseExecute(null, Connection));
            Assert.NotNull(Presenter.CurrentProject);

            View.Answer = UserNotification.QuestionResponses.No;
            Assert.True(Presenter.CloseExecute(null, Connection));
            Assert.Null(Presenter.CurrentProject);
        }

        [Fact]
        public void OpeningAMissingOrUnreadableFileFailsAndKeepsTheProject()
        {
            NewProject();
            var project = Presenter.CurrentProject;
            var unreadable = Path.Combine(Folder, "unreadable.plcx");
            File.WriteAllText(unreadable, "not a project");
            // A path that does not exist and a file holding plain text both give Failure and leave
            // the same project instance current; each failure shows one message, hence the count
            // of 2.
            Assert.Equal(OpenFileResult.Failure, Presenter.Open(new FileInfo(Path.Combine(Folder, "missing.plcx"))));
            Assert.Equal(OpenFileResult.Failure, Presenter.Open(new FileInfo(unreadable)));
            Assert.Same(project, Presenter.CurrentProject);
            Assert.Equal(2, View.Displayed.Count);
        }

        [Fact]
        public void RecentProjectsOpenWhileTheirFileExists()
        {
            NewProject();
            var path = Path.Combine(Folder, "recent.plcx");
            ProjectHelper.Save(Presenter.CurrentProject, path);
            // Opening with true puts the path first in RecentProjects; once the file is deleted,
            // the recent-project command can no longer run for that path.
            Assert.Equal(OpenFileResult.Success, Presenter.OpenFile(new FileInfo(path), true));
            Assert.Equal(path, Presenter.RecentProjects[0].FullName);

            File.Delete(path);
            Assert.False(Presenter.OpenRecentProjectCommand.CanExecute(new FileInfo(path)));
        }

        [Fact]
        public void ForcedCloseDropsTheProjectWithoutAQuestionAndClosesTheWindow()
        {
            NewProject("LD %I0.0");
            CopyAndPaste();
            // Cancel would keep the project if a question were asked, so a null project and a
            // closed view show that the forced close asks nothing.
            View.Answer = UserNotification.QuestionResponses.Cancel;
            ProjectHelper.ForceCloseFromExternalApplication();
            Assert.Null(Presenter.CurrentProject);
            Assert.True(View.IsClosed);
        }
    }
}
