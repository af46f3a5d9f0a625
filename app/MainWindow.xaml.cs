/*
 * The WPF window serves as both the main view and the commissioning view. Its constructor takes
 * the workspace controller and the validation service from the service locator and attaches itself
 * to the presenter. It then routes the standard commands, plus two commands of its own, to the
 * presenter's handlers. It follows the workspace's full-screen flag. The dialog helpers convert
 * MessageBox results into UserNotification answers. Text still pending in the focused TextBox is
 * written into its binding source through that box's binding expression.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using JaldeMex.Automation.SoMachineBasic.Business.Common;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.Main;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleCommissioning;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleProgramWorkspace;
using JaldeMex.Automation.SoMachineBasic.Business.Services.Program;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Main;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.SharedPresenters;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;

namespace JaldeMex.Automation.SoMachineBasic.UI
{
    /// <summary>
    /// The main window: the main view and the commissioning view.
    /// </summary>
    public partial class MainWindow : Window, IMainView, IModuleCommissioningView
    {
        private const string ProjectFilter = "Project files (*.plcx)|*.plcx|All files (*.*)|*.*";

        /// <summary>
        /// Custom routed commands for actions that ApplicationCommands does not cover. The
        /// underscore in each label marks its access key.
        /// </summary>
        public static readonly RoutedUICommand SaveAsExampleCommand = new RoutedUICommand("Save as e_xample", "SaveAsExample", typeof(MainWindow));
        public static readonly RoutedUICommand ExportCloudFileCommand = new RoutedUICommand("_Export cloud file", "ExportCloudFile", typeof(MainWindow));

        private readonly MainPresenter _presenter;

        public MainWindow(MainPresenter presenter)
        {
            _presenter = presenter;
            // The cast to the concrete class requires that the registered instance is a
            // ProgramWorkspaceController, which Bootstrapper supplies. Any other implementation
            // throws here.
            Workspace = (ProgramWorkspaceController)ServiceLocator.Current.GetInstance<IProgramWorkspaceController>();
            Validation = ServiceLocator.Current.GetInstance<IProgramValidationService>();
            InitializeComponent();
            DataContext = presenter;
            // Gives the presenter this window as the view it uses for dialogs and messages.
            presenter.AttachedView = this;
            ConnectionPresenter.Instance.OnViewLoaded(this);

            // Each binding pairs the presenter's Execute handler with its CanExecute handler, so
            // WPF enables or disables menu items and shortcuts from the presenter's state.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.New, presenter.NewExecute, presenter.NewCanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Open, presenter.OpenExecute, presenter.OpenCanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, presenter.SaveExecute, presenter.SaveCanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.SaveAs, presenter.SaveAsExecute, presenter.SaveAsCanExecute));
            CommandBindings.Add(new CommandBinding(SaveAsExampleCommand, presenter.SaveAsExampleExecute, presenter.SaveAsExampleCanExecute));
            CommandBindings.Add(new CommandBinding(ExportCloudFileCommand, presenter.ExportCurrentProjectAsSoCloudFileExecute, presenter.ExportCurrentProjectAsSoCloudFileCanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, presenter.CloseExecute, presenter.CloseCanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo, presenter.UndoExecute, presenter.UndoCanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Redo, presenter.RedoExecute, presenter.RedoCanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, presenter.CutExecute, presenter.CutCanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, presenter.CopyExecute, presenter.CopyCanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, presenter.PasteExecute, presenter.PasteCanExecute));
            // Help has no CanExecute handler, so the binding treats it as always available.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, OnHelp));
            Workspace.PropertyChanged += OnWorkspaceChanged;
        }

        public ProgramWorkspaceController Workspace { get; private set; }

        public IProgramValidationService Validation { get; private set; }

        /// <summary>
        /// F1 opens the help at the current tab and Shift+F1 at its start; the user's choice swaps them.
        /// </summary>
        private void OnHelp(object sender, ExecutedRoutedEventArgs e)
        {
            var shift = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            // Worked cases: with IsHelpInverted false, plain F1 gives shift == false, so it passes
            // the current tab, and Shift+F1 gives true != false, so it passes null. With
            // IsHelpInverted true, both outcomes swap.
            _presenter.HelpExecute(shift == _presenter.IsHelpInverted ? _presenter.CurrentTabItem : null, false);
        }

        private void OnWorkspaceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "IsFullScreen")
                return;
            // No border plus Maximized fills the screen. Leaving full screen always restores the
            // bordered window in the Normal state, even if it was maximized before.
            WindowStyle = Workspace.IsFullScreen ? WindowStyle.None : WindowStyle.SingleBorderWindow;
            WindowState = Workspace.IsFullScreen ? WindowState.Maximized : WindowState.Normal;
        }

        /// <summary>
        /// Null when keyboard focus is not on a TextBox, or when that box's Text has no binding.
        /// </summary>
        private static BindingExpression FocusedEdit
        {
            get
            {
                var textBox = Keyboard.FocusedElement as TextBox;
                return textBox == null ? null : textBox.GetBindingExpression(TextBox.TextProperty);
            }
        }

        public void OnProjectExporting()
        {
            // IsDirty is true only while the box holds text its binding has not yet written to the
            // source. UpdateSource writes it now, so the text is included when the project is
            // exported.
            if (CanApplyChangesInTheCurrentView())
                FocusedEdit.UpdateSource();
        }

        public void Display(string message, string title)
        {
            MessageBox.Show(this, message, title);
        }

        public UserNotification.QuestionResponses Ask(string message, string title, UserNotification.InformationLevel level, UserNotification.QuestionResponses responses)
        {
            // Any answer set other than YesNoCancel shows OK and Cancel. Any level other than
            // Error shows the question icon.
            var buttons = responses == UserNotification.QuestionResponses.YesNoCancel ? MessageBoxButton.YesNoCancel : MessageBoxButton.OKCancel;
            var image = level == UserNotification.InformationLevel.Error ? MessageBoxImage.Error : MessageBoxImage.Question;
            // Closing the box with Esc or its close button gives Cancel or None, and both fall to
            // the default case as Cancel.
            switch (MessageBox.Show(this, message, title, buttons, image))
            {
                case MessageBoxResult.Yes:
                    return UserNotification.QuestionResponses.Yes;
                case MessageBoxResult.No:
                    return UserNotification.QuestionResponses.No;
                case MessageBoxResult.OK:
                    return UserNotification.QuestionResponses.Ok;
                default:
                    return UserNotification.QuestionResponses.Cancel;
            }
        }

        public bool CanApplyChangesInTheCurrentView()
        {
            var edit = FocusedEdit;
            // True only for a focused, bound TextBox whose text has not reached its source yet.
            return edit != null && edit.IsDirty;
        }

        public void AskApplyChangesInTheCurrentView()
        {
            if (MessageBox.Show(this, "Apply the changes in the current view?", Title, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                FocusedEdit.UpdateSource();
        }

        public string AskOpenFile()
        {
            var dialog = new OpenFileDialog { Filter = ProjectFilter };
            // ShowDialog returns a nullable bool, so both false and null (cancel) give a null
            // path.
            return dialog.ShowDialog(this) == true ? dialog.FileName : null;
        }

        public string AskSaveFile()
        {
            var dialog = new SaveFileDialog { Filter = ProjectFilter };
            return dialog.ShowDialog(this) == true ? dialog.FileName : null;
        }
    }
}
