/*
 * Converts entities to and from XML with XmlSerializer, through files or strings, and closes the
 * current project when asked from outside. Each call builds a new serializer for the type it is
 * given.
 */
using System.IO;
using System.Xml.Serialization;
using JaldeMex.Automation.SoMachineBasic.Business.Common;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.ProjectEntities;

namespace JaldeMex.Automation.SoMachineBasic.Business.Helpers
{
    /// <summary>
    /// Reads and writes project files, which hold the project serialized as XML.
    /// </summary>
    public static class ProjectHelper
    {
        public const string ProjectFileExtension = ".plcx";

        public static ProjectEntity Load(string path)
        {
            // The reader is disposed when deserialization ends or throws, which releases the file.
            using (var reader = new StreamReader(path))
            {
                return (ProjectEntity)new XmlSerializer(typeof(ProjectEntity)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Serializes by the static type T, so the type argument decides the XML's root element.
        /// </summary>
        public static void Save<T>(T entity, string path)
        {
            // StreamWriter creates the file or overwrites an existing one.
            using (var writer = new StreamWriter(path))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, entity);
            }
        }

        public static string ToXml<T>(T entity)
        {
            // A StringWriter reports UTF-16, so the XML declaration in the returned text names
            // utf-16.
            var writer = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(writer, entity);
            return writer.ToString();
        }

        public static T FromXml<T>(string xml)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
        }

        /// <summary>
        /// Drops the current project without any question and closes the main window.
        /// </summary>
        public static void ForceCloseFromExternalApplication()
        {
            var mainController = SoMachineBasicContext.Instance.MainController;
            // The project is cleared before the window is closed, and the window is closed only
            // when a view is attached.
            mainController.CurrentProject = null;
            if (mainController.AttachedView != null)
                mainController.AttachedView.Close();
        }
    }
}
