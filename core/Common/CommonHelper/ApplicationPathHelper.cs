using System;
using System.IO;

namespace JaldeMex.Automation.SoMachineBasic.Common.CommonHelper
{
    /// <summary>
    /// Where the program's own files and the user's files are.
    /// </summary>
    public static class ApplicationPathHelper
    {
        public static string ProgramFolder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// The templates that ship with the program.
        /// </summary>
        public static string TemplatesFolder
        {
            get { return Path.Combine(ProgramFolder, "Templates"); }
        }

        public static string UserDataFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JaldeMex", "Automation"); }
        }

        /// <summary>
        /// The examples that the user saved.
        /// </summary>
        public static string UserTemplatesFolder
        {
            get { return Path.Combine(UserDataFolder, "Templates"); }
        }

        /// <summary>
        /// The help folder of a culture; isXintu selects the other brand's help.
        /// </summary>
        public static string GetHelpFilePath(string culture, bool isXintu)
        {
            return Path.Combine(ProgramFolder, isXintu ? "HelpXintu" : "Help", culture);
        }
    }
}
