using JaldeMex.Automation.SoMachineBasic.Business.Common;

namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.Main
{
    /// <summary>
    /// The main window.
    /// </summary>
    public interface IMainView
    {
        /// <summary>
        /// Called before the project is written, so the view can push its pending edits into it.
        /// </summary>
        void OnProjectExporting();

        void Display(string message, string title);

        UserNotification.QuestionResponses Ask(string message, string title, UserNotification.InformationLevel level, UserNotification.QuestionResponses responses);

        bool CanApplyChangesInTheCurrentView();

        void AskApplyChangesInTheCurrentView();

        /// <summary>
        /// The project file to open, or null when the user cancels.
        /// </summary>
        string AskOpenFile();

        /// <summary>
        /// The file to write, or null when the user cancels.
        /// </summary>
        string AskSaveFile();

        void Close();
    }
}
