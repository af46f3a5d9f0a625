/*
 * Builds the start page's template list from two folders and narrows it by a search text. Reload
 * scans the folders once into _allTemplates. Filter rebuilds the bound Templates collection from
 * that list each time the search text changes, so searching never touches the disk.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using JaldeMex.Automation.SoMachineBasic.Business.Helpers;
using JaldeMex.Automation.SoMachineBasic.Common.CommonHelper;
using Microsoft.Practices.Prism.ViewModel;

namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleStartupPage
{
    /// <summary>
    /// The start page.
    /// </summary>
    public class ApplicationStartViewModel
    {
        public ApplicationStartViewModel()
        {
            TemplatesViewModel = new TemplatesViewModel();
        }

        public TemplatesViewModel TemplatesViewModel { get; private set; }
    }

    /// <summary>
    /// A template: a folder with one project file, the files that go with it and maybe a help file.
    /// </summary>
    public class TemplateViewModel
    {
        public string Name { get; set; }

        public string ProjectFile { get; set; }

        public List<string> AssociatedFiles { get; set; }

        public string AssociatedHelp { get; set; }
    }

    /// <summary>
    /// The shipped templates and the user's examples, narrowed by the search field.
    /// </summary>
    public class TemplatesViewModel : NotificationObject
    {
        private List<TemplateViewModel> _allTemplates;
        private string _searchTemplateField = string.Empty;

        public TemplatesViewModel()
        {
            // Created before Reload, whose Filter call fills it.
            Templates = new ObservableCollection<TemplateViewModel>();
            Reload();
        }

        public ObservableCollection<TemplateViewModel> Templates { get; private set; }

        public string SearchTemplateField
        {
            get { return _searchTemplateField; }
            set
            {
                // Null becomes empty text, which Filter's IndexOf matches at position 0, so every
                // template is shown.
                _searchTemplateField = value ?? string.Empty;
                Filter();
                RaisePropertyChanged("SearchTemplateField");
            }
        }

        public void Reload()
        {
            // A folder that does not exist is skipped. Each subfolder of the rest becomes a
            // template when ReadTemplate finds a project file in it.
            _allTemplates = new[] { ApplicationPathHelper.TemplatesFolder, ApplicationPathHelper.UserTemplatesFolder }
                .Where(Directory.Exists)
                .SelectMany(Directory.GetDirectories)
                .Select(ReadTemplate)
                .Where(t => t != null)
                .ToList();
            Filter();
        }

        private static TemplateViewModel ReadTemplate(string folder)
        {
            var files = Directory.GetFiles(folder);
            // The first file ending in ProjectHelper.ProjectFileExtension, ignoring case, is the
            // project file. A folder without one yields null, and Reload drops it.
            var projectFile = files.FirstOrDefault(f => f.EndsWith(ProjectHelper.ProjectFileExtension, StringComparison.OrdinalIgnoreCase));
            if (projectFile == null)
                return null;
            // AssociatedFiles holds every other file in the folder, the help file included.
            // AssociatedHelp is the first .chm file, or null.
            return new TemplateViewModel
            {
                Name = Path.GetFileName(folder),
                ProjectFile = projectFile,
                AssociatedFiles = files.Where(f => f != projectFile).ToList(),
                AssociatedHelp = files.FirstOrDefault(f => f.EndsWith(".chm", StringComparison.OrdinalIgnoreCase))
            };
        }

        private void Filter()
        {
            // The same collection is cleared and refilled rather than replaced, so a view bound to
            // Templates keeps its binding.
            Templates.Clear();
            // Matches a case-insensitive substring of the folder name, so "mot" matches
            // "Motor_Start".
            foreach (var template in _allTemplates.Where(t => t.Name.IndexOf(_searchTemplateField, StringComparison.OrdinalIgnoreCase) >= 0))
                Templates.Add(template);
        }
    }
}
