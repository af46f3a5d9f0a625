using JaldeMex.Automation.SoMachineBasic.Business.Controllers.Main;
using JaldeMex.Automation.SoMachineBasic.Business.DataModel;

namespace JaldeMex.Automation.SoMachineBasic.Business.Common
{
    /// <summary>
    /// The program's context: its state, and the main controller through which helpers reach the current
    /// project.
    /// </summary>
    public class SoMachineBasicContext
    {
        private static readonly SoMachineBasicContext _instance = new SoMachineBasicContext();

        private SoMachineBasicContext()
        {
            ApplicationContext = new ApplicationContext();
        }

        public static SoMachineBasicContext Instance
        {
            get { return _instance; }
        }

        public ApplicationContext ApplicationContext { get; private set; }

        public MainController MainController { get; set; }
    }
}
