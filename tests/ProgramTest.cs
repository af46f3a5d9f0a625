/*
 * Base class of the tests. Each test gets a MainPresenter started by Bootstrapper.Run, a TestView
 * whose answers the test sets, and a fresh temporary folder. Helpers build a project with given
 * rungs, copy and paste through CopyManager, and attach PLCs to the lists of PlcNetwork. Dispose
 * stops the simulator, disconnects, clears the project, the selected device and the PLC lists, and
 * deletes the folder, since this state is static or singleton and shared by every test; the
 * Program collection keeps these tests from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JaldeMex.Automation.SoMachineBasic.Business.Common;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.Main;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleProgramWorkspace;
using JaldeMex.Automation.SoMachineBasic.Business.DataModel;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.ProjectEntities;
using JaldeMex.Automation.SoMachineBasic.UI;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Common;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Main;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.SharedPresenters;
using Microsoft.Practices.ServiceLocation;
using PlcDevices;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the program through the Bootstrapper with a view that answers as the test says, and puts
    /// the process-wide state back afterwards.
    /// </summary>
    [Collection("Program")]
    public abstract class ProgramTest : IDisposable
    {
        protected readonly MainPresenter Presenter;
        protected readonly TestView View = new TestView();
        /// <summary>
        /// Each test instance gets a new GUID name, so tests do not share files.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        protected ProgramTest()
        {
            Presenter = Bootstrapper.Run();
            Presenter.AttachedView = View;
            Directory.CreateDirectory(Folder);
        }

        protected static ConnectionPresenter Connection
        {
            get { return ConnectionPresenter.Instance; }
        }

        protected static ApplicationContext Context
        {
            get { return SoMachineBasicContext.Instance.ApplicationContext; }
        }

        protected static ProgramWorkspaceController Workspace
        {
            get { return (ProgramWorkspaceController)ServiceLocator.Current.GetInstance<IProgramWorkspaceController>(); }
        }

        /// <summary>
        /// A new project with these rungs, the first one selected.
        /// </summary>
        protected void NewProject(params string[] rungs)
        {
            // The rungs are added after the empty project exists, straight to its Program
            // collection.
            Presenter.NewProjectExecute(null);
            foreach (var rung in rungs)
                Presenter.CurrentProject.Program.Add(new RungEntity { InstructionList = rung });
            // With no rungs, nothing is selected, so index 0 is never read from an empty list.
            Workspace.SelectedRung = rungs.Length > 0 ? Presenter.CurrentProject.Program[0] : null;
        }

        /// <summary>
        /// What the Copy and Paste handlers of MainPresenter do.
        /// </summary>
        protected static void CopyAndPaste()
        {
            // Every service that can copy does so first, and only then do the paste services
            // paste, so a paste sees what the copies put in place.
            foreach (var copyService in CopyManager.AvailableCopyServices())
                copyService.Copy();
            foreach (var copyService in CopyManager.AvailablePasteServices())
                copyService.Paste();
        }

        protected static Plc Attach(List<Plc> list, string name, string ipAddress = null)
        {
            // Every PLC gets the same reference, so only the name and the address tell them apart.
            var plc = new Plc { Reference = "PLC-16IO", Name = name, IpAddress = ipAddress };
            // Add raises Changed, so listeners of PlcNetwork see the new PLC; a bare list.Add
            // would raise nothing.
            PlcNetwork.Add(list, plc);
            return plc;
        }

        public void Dispose()
        {
            // Each step runs only when its command allows it, so Dispose works whether or not the
            // test connected or launched the simulator.
            if (Connection.StopSimulatorCommand.CanExecute(null))
                Connection.StopSimulatorCommand.Execute(null);
            if (Connection.DisconnectCommand.CanExecute(null))
                Connection.DisconnectCommand.Execute(null);
            Presenter.CurrentProject = null;
            Connection.ConnectionDevicesController.SelectedDevice = null;
            // The lists are cleared directly, which raises no Changed event.
            PlcNetwork.Attached.Clear();
            PlcNetwork.Network.Clear();
            PlcNetwork.Remote.Clear();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// The main view, answering questions and dialogs as the test sets it.
    /// </summary>
    public class TestView : IMainView
    {
        /// <summary>
        /// The answer is Ok unless a test sets another, so every question is accepted by default.
        /// </summary>
        public UserNotification.QuestionResponses Answer = UserNotification.QuestionResponses.Ok;
        public string FileToOpen;
        public string FileToSave;
        /// <summary>
        /// Holds each displayed message in order; the titles are not kept.
        /// </summary>
        public readonly List<string> Displayed = new List<string>();
        public bool IsClosed;

        public void OnProjectExporting()
        {
        }

        public void Display(string message, string title)
        {
            Displayed.Add(message);
        }

        public UserNotification.QuestionResponses Ask(string message, string title, UserNotification.InformationLevel level, UserNotification.QuestionResponses responses)
        {
            return Answer;
        }

        public bool CanApplyChangesInTheCurrentView()
        {
            return false;
        }

        public void AskApplyChangesInTheCurrentView()
        {
        }

        /// <summary>
        /// Returns the path the test set, null by default.
        /// </summary>
        public string AskOpenFile()
        {
            return FileToOpen;
        }

        public string AskSaveFile()
        {
            return FileToSave;
        }

        public void Close()
        {
            IsClosed = true;
        }
    }
}
