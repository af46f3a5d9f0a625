using JaldeMex.Automation.SoMachineBasic.Business.Common;
using JaldeMex.Automation.SoMachineBasic.Business.DataModel;
using Microsoft.Practices.Prism.ViewModel;

namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers
{
    /// <summary>
    /// A controller with the view it drives and the program's state.
    /// </summary>
    public abstract class BaseController<TView> : NotificationObject
    {
        public TView AttachedView { get; set; }

        public ApplicationContext ApplicationContext
        {
            get { return SoMachineBasicContext.Instance.ApplicationContext; }
        }
    }
}
