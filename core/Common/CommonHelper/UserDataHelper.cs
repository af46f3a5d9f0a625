/*
 * Keeps the recent project list and the help shortcut choice in one XML file under the user data
 * folder. Every read loads the whole file again, with no cache, and AddRecentProject writes it
 * back in full, so a read that follows an add sees the new order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace JaldeMex.Automation.SoMachineBasic.Common.CommonHelper
{
    /// <summary>
    /// The user's data file: recent projects and the user's choices.
    /// </summary>
    public static class UserDataHelper
    {
        private const int RecentProjectsLength = 8;

        public class UserData
        {
            public UserData()
            {
                RecentProjects = new List<string>();
            }

            public List<string> RecentProjects { get; set; }

            public bool InvertHelpShortcut { get; set; }
        }

        private static string UserDataFile
        {
            get { return Path.Combine(ApplicationPathHelper.UserDataFolder, "UserData.xml"); }
        }

        private static UserData Load()
        {
            // Without a file yet, a new UserData stands in, with no recent projects and the
            // shortcut not inverted.
            if (!File.Exists(UserDataFile))
                return new UserData();
            using (var stream = File.OpenRead(UserDataFile))
            {
                return (UserData)new XmlSerializer(typeof(UserData)).Deserialize(stream);
            }
        }

        public static bool RetrieveInvertHelpShortcut()
        {
            return Load().InvertHelpShortcut;
        }

        public static List<FileInfo> RetrieveRecentProjects()
        {
            return Load().RecentProjects.Select(p => new FileInfo(p)).ToList();
        }

        /// <summary>
        /// Puts the file at the top of the recent projects.
        /// </summary>
        public static void AddRecentProject(string path)
        {
            var data = Load();
            // Removing first makes a path that is opened again move to the top instead of
            // appearing twice; the match is an exact string compare.
            data.RecentProjects.Remove(path);
            data.RecentProjects.Insert(0, path);
            // With nine paths after the insert, RemoveRange(8, 1) drops the ninth, the one used
            // longest ago.
            if (data.RecentProjects.Count > RecentProjectsLength)
                data.RecentProjects.RemoveRange(RecentProjectsLength, data.RecentProjects.Count - RecentProjectsLength);
            // The folder is created before the write because File.Create fails when it is missing,
            // as on the first save.
            Directory.CreateDirectory(ApplicationPathHelper.UserDataFolder);
            using (var stream = File.Create(UserDataFile))
            {
                new XmlSerializer(typeof(UserData)).Serialize(stream, data);
            }
        }
    }
}
