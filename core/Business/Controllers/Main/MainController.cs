/*
 * Owns the current project and its undo history, registers itself in the shared context when
 * constructed, and runs the project file commands. Every path that replaces the project calls
 * CloseExecute first. CloseExecute may ask to save unsaved changes, may disconnect the PLC, and
 * returns false to stop the replacement. Assigning CurrentProject always clears the undo history.
 * Recording a change, undoing and redoing all mark the project modified, rerun validation unless
 * the user suspended it, and raise ProjectChanged. ConnectionController subscribes to that event
 * to recompute whether the PLC matches the project.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JaldeMex.Automation.SoMachineBasic.Business.Common;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning.Connection;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleStartupPage;
using JaldeMex.Automation.SoMachineBasic.Business.Helpers;
using JaldeMex.Automation.SoMachineBasic.Business.Resources;
using JaldeMex.Automation.SoMachineBasic.Business.Services.Program;
using JaldeMex.Automation.SoMachineBasic.Common.CommonCore.Log;
using JaldeMex.Automation.SoMachineBasic.Common.CommonCore.UndoRedo;
using JaldeMex.Automation.SoMachineBasic.Common.CommonHelper;
using JaldeMex.Automation.SoMachineBasic.Entities;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.DeviceEntities;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.ProjectEntities;
using Microsoft.Practices.ServiceLocation;

namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.Main
{
    /// <summary>
    /// The main window's logic: the project's files, undo and redo, the start page and help.
    /// </summary>
    public class MainController : BaseController<IMainView>
    {
        private static readonly ILogger Logger = LoggerManager.Get<MainController>();
        private readonly UndoRedoHistory _undoRedoHistory = new UndoRedoHistory();
        private ProjectEntity _currentProject;

        public MainController()
        {
            // The most recently constructed controller becomes the one that helpers reach through
            // SoMachineBasicContext.
            SoMachineBasicContext.Instance.MainController = this;
            ApplicationStartViewModel = new ApplicationStartViewModel();
        }

        /// <summary>
        /// Raised after each change that is recorded, undone or redone.
        /// </summary>
        public event EventHandler ProjectChanged;

        /// <summary>
        /// The connection through which closing a project disconnects; it sets itself here.
        /// </summary>
        public ConnectionController Connection { get; set; }

        public ProjectEntity CurrentProject
        {
            get { return _currentProject; }
            set
            {
                _currentProject = value;
                // The history is cleared on every assignment, null included, so undo and redo
                // never run actions recorded against a project that has been replaced.
                _undoRedoHistory.Clear();
                RaisePropertyChanged("CurrentProject");
            }
        }

        public ApplicationStartViewModel ApplicationStartViewModel { get; private set; }

        public TemplateViewModel SelectedTemplate { get; set; }

        public List<FileInfo> RecentProjects
        {
            // Read fresh from user data on each get. AddRecentProject raises a change notification
            // so bindings read the list again.
            get { return UserDataHelper.RetrieveRecentProjects(); }
        }

        public bool SuspendUndoRedo { get; set; }

        public SuspendReason SuspendReason { get; set; }

        #region Project files
        public bool NewProjectCanExecute(object parameter)
        {
            return true;
        }

        public void NewProjectExecute(object parameter)
        {
            // If the user keeps the open project, no new project is created.
            if (!CloseExecute(parameter, Connection))
                return;
            var project = new ProjectEntity();
            // The CPU reference comes from the "DefaultControllerReference" setting and is null
            // when that setting is missing.
            project.HardwareConfiguration.Plc.Cpu = new DeviceObject
            {
                Reference = ConfigurationManager.AppSettings["DefaultControllerReference"],
                Name = LocalizationResources.DefaultControllerName
            };
            // The new project has no File, so its first Save goes to SaveAs.
            CurrentProject = project;
        }

        public bool OpenProjectCanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Opens a FileInfo or a path; without one, asks the view for the file.
        /// </summary>
        public void OpenExecute(object parameter)
        {
            var file = parameter as FileInfo;
            // Worked cases: a string is used as the path; a FileInfo is used as is; anything else,
            // including null, asks the view when there is one. A cancelled dialog returns null,
            // and then nothing is opened.
            var path = parameter as string ?? (file == null && AttachedView != null ? AttachedView.AskOpenFile() : null);
            if (path != null)
                file = new FileInfo(path);
            if (file != null)
                Open(file);
        }

        public OpenFileResult Open(FileInfo file)
        {
            ProjectEntity project;
            // The file is loaded before the current project is closed, so a file that fails to
            // load leaves the open project untouched.
            try
            {
                project = ProjectHelper.Load(file.FullName);
            }
            catch (Exception exception)
            {
                Logger.LogError("Cannot open " + file.FullName + ": " + exception.Message);
                if (AttachedView != null)
                    AttachedView.Display(string.Format(LocalizationResources.OpenFileErrorMsg, file.FullName), LocalizationResources.dlgErrorTitle);
                return OpenFileResult.Failure;
            }
            // If the user keeps the current project, the project that was just loaded is discarded
            // and Canceled is returned.
            if (!CloseExecute(null, Connection))
                return OpenFileResult.Canceled;
            project.File = file;
            CurrentProject = project;
            AddRecentProject(file.FullName);
            return OpenFileResult.Success;
        }

        public bool SaveCanExecute(object parameter)
        {
            return CurrentProject != null;
        }

        public void SaveExecute(object parameter)
        {
            Save();
        }

        public bool SaveAsCanExecute(object parameter)
        {
            return CurrentProject != null;
        }

        public void SaveAsExecute(object parameter)
        {
            SaveAs();
        }

        private bool Save()
        {
            // Returns false only when the user cancels the SaveAs dialog. CloseExecute relies on
            // this to keep the project open.
            if (CurrentProject.File == null)
                return SaveAs();
            WriteProject(CurrentProject.File.FullName);
            return true;
        }

        private bool SaveAs()
        {
            var path = AttachedView == null ? null : AttachedView.AskSaveFile();
            if (path == null)
                return false;
            WriteProject(path);
            return true;
        }

        private void WriteProject(string path)
        {
            // The file is written first. File, IsModified and the recent list are updated only
            // after the write returns, so a write that throws leaves them unchanged.
            ProjectHelper.Save(CurrentProject, path);
            CurrentProject.File = new FileInfo(path);
            CurrentProject.IsModified = false;
            AddRecentProject(path);
        }

        private void AddRecentProject(string path)
        {
            UserDataHelper.AddRecentProject(path);
            RaisePropertyChanged("RecentProjects");
        }

        public bool SaveAsExampleCanExecute(object parameter)
        {
            return CurrentProject != null;
        }

        /// <summary>
        /// Writes the project as a template into the user's templates folder.
        /// </summary>
        public void SaveAsExampleExecute(object parameter)
        {
            // For example, a project saved as "Line.plcx" is written to the "Line" folder under
            // the user templates folder as "Line" plus the project extension. A project that was
            // never saved uses the default example name.
            var name = CurrentProject.File != null ? Path.GetFileNameWithoutExtension(CurrentProject.File.Name) : LocalizationResources.DefaultExampleName;
            var folder = Path.Combine(ApplicationPathHelper.UserTemplatesFolder, name);
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(folder);
            ProjectHelper.Save(CurrentProject, Path.Combine(folder, name + ProjectHelper.ProjectFileExtension));
            // Reloads the start page's template list so the new template appears in it.
            ApplicationStartViewModel.TemplatesViewModel.Reload();
        }

        public bool ExportCurrentProjectAsSoCloudFileCanExecute(object parameter)
        {
            return CurrentProject != null;
        }

        /// <summary>
        /// Writes a copy of the project with the selected device; the project's own file does not change.
        /// </summary>
        public void ExportCurrentProjectAsSoCloudFileExecute(ConnectionController connectionController)
        {
            // Neither CurrentProject.File nor IsModified changes, so the export does not count as
            // a save.
            var path = AttachedView == null ? null : AttachedView.AskSaveFile();
            if (path == null)
                return;
            var device = connectionController.ConnectionDevicesController.SelectedDevice;
            ProjectHelper.Save(new ExportedProjectEntity
            {
                Project = CurrentProject,
                Device = device == null ? null : new DeviceObject { Reference = device.Reference, Name = device.ExposedName }
            }, path);
        }

        public bool CloseCanExecute(object parameter)
        {
            return CurrentProject != null;
        }

        /// <summary>
        /// Closes the project, asking first about unsaved changes; false when the user keeps it.
        /// </summary>
        public bool CloseExecute(object parameter, ConnectionController connectionController)
        {
            // With nothing open, returns true so that callers go on to open or create a project.
            if (CurrentProject == null)
                return true;
            // Without a view, a modified project is closed without asking.
            if (CurrentProject.IsModified && AttachedView != null)
            {
                var answer = AttachedView.Ask(LocalizationResources.SaveChangesQuestionMsg, LocalizationResources.dlgQuestionTitle,
                    UserNotification.InformationLevel.Question, UserNotification.QuestionResponses.YesNoCancel);
                // Cancel keeps the project. Yes keeps it when Save returns false, which happens
                // when the user cancels the file dialog. No closes it without saving.
                if (answer == UserNotification.QuestionResponses.Cancel || (answer == UserNotification.QuestionResponses.Yes && !Save()))
                    return false;
            }
            // The disconnect happens only when the caller passes a connection controller.
            if (ApplicationContext.IsConnected && connectionController != null)
                connectionController.DisconnectCommandExecute();
            // Assigning null also clears the undo history and notifies the bindings.
            CurrentProject = null;
            return true;
        }
        #endregion

        #region Undo Redo
        /// <summary>
        /// Records a change that is already made to the current project.
        /// </summary>
        public void RecordChange(Action undo, Action redo)
        {
            // The change has already been made, so only its undo and redo actions are stored here.
            _undoRedoHistory.Record(undo, redo);
            OnProjectChanged();
        }

        public bool UndoCanExecute()
        {
            return _undoRedoHistory.CanUndo;
        }

        public void UndoExecute()
        {
            _undoRedoHistory.Undo();
            OnProjectChanged();
        }

        public bool RedoCanExecute()
        {
            return _undoRedoHistory.CanRedo;
        }

        public void RedoExecute()
        {
            _undoRedoHistory.Redo();
            OnProjectChanged();
        }

        private void OnProjectChanged()
        {
            // Requires a current project. Every recorded change, undo and redo marks it modified.
            CurrentProject.IsModified = true;
            var programValidationService = ServiceLocator.Current.GetInstance<IProgramValidationService>();
            // When the user has suspended validation, only this automatic run is skipped. Compile
            // in ConnectionController still runs validation itself.
            if (!programValidationService.UserSuspendValidation)
                programValidationService.RunMainValidation();
            if (ProjectChanged != null)
                ProjectChanged(this, EventArgs.Empty);
        }
        #endregion

        #region Start page and help
        /// <summary>
        /// Opens the selected template's project as a new project, with no file.
        /// </summary>
        public void OpenSelectedTemplate()
        {
            if (SelectedTemplate == null || !CloseExecute(null, Connection))
                return;
            // The template is loaded without a File, so the first Save asks where to write it.
            // Assigning CurrentProject clears the undo history.
            CurrentProject = ProjectHelper.Load(SelectedTemplate.ProjectFile);
        }

        public void OpenSelectedAssociatedFiles()
        {
            foreach (var file in SelectedTemplate.AssociatedFiles)
                Process.Start(file);
        }

        public bool OpenHelpFileCanExecute(object parameter)
        {
            var path = parameter as string;
            // Enabled only for a path to a file that exists.
            return path != null && File.Exists(path);
        }

        public void OpenHelpFileExecute(object parameter)
        {
            Process.Start((string)parameter);
        }

        public bool OpenForumWebsiteCanExecute(object parameter)
        {
            return !string.IsNullOrEmpty(ConfigurationManager.AppSettings["ForumWebsite"]);
        }

        public void OpenForumWebsiteExecute(object parameter)
        {
            // Only runs once OpenForumWebsiteCanExecute has found the setting non-empty.
            Process.Start(ConfigurationManager.AppSettings["ForumWebsite"]);
        }

        /// <summary>
        /// False when the current or the default language's help file is marked as downloaded from the
        /// Internet.
        /// </summary>
        public bool IsHelpFilesTrusted(string fileName, bool isXintu)
        {
            // Appending ":Zone.Identifier" names the NTFS alternate data stream that marks files
            // downloaded from the Internet. The check covers both languages' folders, and the
            // result is true only if neither file has that stream.
            return new[] { ApplicationContext.ApplicationCulture.Name, LanguageHelper.DefaultLanguageCode }
                .All(culture => !File.Exists(Path.Combine(ApplicationPathHelper.GetHelpFilePath(culture, isXintu), fileName) + ":Zone.Identifier"));
        }

        /// <summary>
        /// Opens the CHM file at the section with the system's help viewer.
        /// </summary>
        protected virtual void ShowHelpFile(string path, string section)
        {
            // Passing null means no parent control for the help viewer.
            Help.ShowHelp(null, path, HelpNavigator.Topic, section);
        }
        #endregion
    }
}
