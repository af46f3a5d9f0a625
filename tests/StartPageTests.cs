/*
 * Tests of the start page: the template list and its search filter, opening the shipped "Blinker"
 * template, and the choice of help file by culture. Each test that writes to disk also cleans up
 * in finally, so later runs start from the same state. One test saves the current project as a
 * user template named after the test folder and deletes that template folder afterwards. The help
 * test writes placeholder .chm files under the program folder, deletes its Help folder when done
 * and restores the application culture.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using JaldeMex.Automation.SoMachineBasic.Common.CommonHelper;
using JaldeMex.Automation.SoMachineBasic.Common.CommonResources;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Main;
using Xunit;

namespace Tests
{
    public class StartPageTests : ProgramTest
    {
        [Fact]
        public void TheSearchFieldNarrowsTheTemplatesAndClearingItRestoresThem()
        {
            NewProject();
            // Naming the project after the test folder gives the saved template a name the test
            // can find and then delete.
            Presenter.CurrentProject.File = new FileInfo(Path.Combine(Folder, Path.GetFileName(Folder) + ".plcx"));
            Presenter.SaveAsExampleExecute((object)null);
            var templates = Presenter.ApplicationStartViewModel.TemplatesViewModel;
            try
            {
                var all = templates.Templates.Count;
                Assert.Contains(templates.Templates, t => t.Name == Path.GetFileName(Folder));
                // Upper-case "BLINK" still matches only "Blinker", so the filter ignores case and
                // also hides the user template just saved.
                Presenter.ApplicationStartViewModel.TemplatesViewModel.SearchTemplateField = "BLINK";
                Assert.Equal(new[] { "Blinker" }, templates.Templates.Select(t => t.Name));
                // The clear command brings back the full count taken before filtering.
                Presenter.ClearSearchTemplateFieldCommand.Execute(null);
                Assert.Equal(all, templates.Templates.Count);
            }
            finally
            {
                Directory.Delete(Path.Combine(ApplicationPathHelper.UserTemplatesFolder, Path.GetFileName(Folder)), true);
            }
        }

        [Fact]
        public void TheShippedTemplateOpensAsANewProject()
        {
            // No template is selected yet, so the open command does nothing.
            Presenter.OpenSelectedTemplateCommand.Execute(null);
            Assert.Null(Presenter.CurrentProject);
            Presenter.SelectedTemplate = Presenter.ApplicationStartViewModel.TemplatesViewModel.Templates.Single(t => t.Name == "Blinker");
            Assert.True(Presenter.OpenSelectedAssociatedFilesCommand.CanExecute(null));
            // The two CanExecute checks show that Blinker has associated files but no help.
            Assert.False(Presenter.OpenSelectedTemplateHelpCommand.CanExecute(null));
            Presenter.OpenSelectedTemplateCommand.Execute(null);
            Assert.Equal("Blinker", Presenter.CurrentProject.HardwareConfiguration.Plc.Cpu.Name);
            Assert.Equal(2, Presenter.CurrentProject.Program.Count);
            // A project opened from a template has no file, while its CPU name and its two rungs
            // come from the template.
            Assert.Null(Presenter.CurrentProject.File);
        }

        /// <summary>
        /// Records the chosen path in Shown instead of opening a help viewer, so the test can check
        /// which file the lookup picked.
        /// </summary>
        private class HelpPresenter : MainPresenter
        {
            public string Shown;

            protected override void ShowHelpFile(string path, string section)
            {
                Shown = path;
            }
        }

        [Fact]
        public void HelpUsesTheCurrentLanguageThenTheDefaultOne()
        {
            var presenter = new HelpPresenter { AttachedView = View };
            var french = Path.Combine(ApplicationPathHelper.GetHelpFilePath("fr-FR", false), "SoMBasic.chm");
            var english = Path.Combine(ApplicationPathHelper.GetHelpFilePath(LanguageHelper.DefaultLanguageCode, false), "SoMBasic.chm");
            var culture = Context.ApplicationCulture;
            // French is set as the current culture so that the lookup can prefer the fr-FR folder.
            Context.ApplicationCulture = new CultureInfo("fr-FR");
            try
            {
                foreach (var file in new[] { french, english })
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, "help");
                }
                // The current culture's help file is tried first, then the file for the default
                // language.
                presenter.HelpExecute("programmingTask", false);
                Assert.Equal(french, presenter.Shown);
                File.Delete(french);
                presenter.HelpExecute("programmingTask", false);
                Assert.Equal(english, presenter.Shown);
                // Falling back to the default language shows no message.
                Assert.Empty(View.Displayed);

                // Writes a Zone.Identifier alternate data stream, which Windows uses to mark
                // downloaded files. With that mark the English file is not used and the "no help"
                // message appears, the same outcome as after the file is deleted below.
                File.WriteAllText(english + ":Zone.Identifier", "[ZoneTransfer]");
                presenter.HelpExecute("programmingTask", false);
                File.Delete(english + ":Zone.Identifier");
                File.Delete(english);
                presenter.HelpExecute("programmingTask", false);
                Assert.Equal(new[] { LocalizationResources.dlgNoHelpAvailable, LocalizationResources.dlgNoHelpAvailable }, View.Displayed);
            }
            finally
            {
                Context.ApplicationCulture = culture;
                Directory.Delete(Path.Combine(ApplicationPathHelper.ProgramFolder, "Help"), true);
            }
        }
    }
}
