using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.DeviceEntities;

namespace JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.ProjectEntities
{
    /// <summary>
    /// The project, which its file holds serialized as XML.
    /// </summary>
    [XmlRoot("Project")]
    public class ProjectEntity : BaseEntity
    {
        public ProjectEntity()
        {
            HardwareConfiguration = new HardwareConfigurationEntity();
            Program = new ObservableCollection<RungEntity>();
        }

        public HardwareConfigurationEntity HardwareConfiguration { get; set; }

        /// <summary>
        /// The rungs of the program, in order.
        /// </summary>
        public ObservableCollection<RungEntity> Program { get; set; }

        /// <summary>
        /// The project's file, null for a new or template project.
        /// </summary>
        [XmlIgnore]
        public FileInfo File { get; set; }

        /// <summary>
        /// Whether the project has changes that are not saved.
        /// </summary>
        [XmlIgnore]
        public bool IsModified { get; set; }
    }

    public class HardwareConfigurationEntity : BaseEntity
    {
        public HardwareConfigurationEntity()
        {
            Plc = new PlcEntity();
        }

        public PlcEntity Plc { get; set; }
    }

    public class PlcEntity : BaseEntity
    {
        public DeviceObject Cpu { get; set; }
    }

    public class RungEntity : BaseEntity
    {
        public string InstructionList { get; set; }

        public bool IsLadder { get; set; }
    }

    /// <summary>
    /// The cloud file: a copy of the project with the device that it is meant for.
    /// </summary>
    [XmlRoot("CloudProject")]
    public class ExportedProjectEntity : BaseEntity
    {
        public ProjectEntity Project { get; set; }

        public DeviceObject Device { get; set; }
    }
}
