/*
 * Holds application-wide flags and the UI culture as change-notifying properties for bindings and
 * other controllers to read.
 */
using System.Globalization;
using Microsoft.Practices.Prism.ViewModel;

namespace JaldeMex.Automation.SoMachineBasic.Business.DataModel
{
    /// <summary>
    /// The program's state; each setter raises PropertyChanged under the property's own name.
    /// </summary>
    public class ApplicationContext : NotificationObject
    {
        private bool _isConnected;
        private bool _isSimuLaunched;
        private bool _isValidationButtonEnabled;
        private bool _isSyncWithPlc;
        private bool _isLaunchedByExternalApplication;
        /// <summary>
        /// Starts as the UI culture of the thread that creates the context.
        /// </summary>
        private CultureInfo _applicationCulture = CultureInfo.CurrentUICulture;

        /// <summary>
        /// NetManageController refuses address changes while this is true.
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            // Every setter here raises PropertyChanged even when the value does not change, so
            // assigning the same value still notifies listeners.
            set
            {
                _isConnected = value;
                RaisePropertyChanged("IsConnected");
            }
        }

        public bool IsSimuLaunched
        {
            get { return _isSimuLaunched; }
            set
            {
                _isSimuLaunched = value;
                RaisePropertyChanged("IsSimuLaunched");
            }
        }

        public bool IsValidationButtonEnabled
        {
            get { return _isValidationButtonEnabled; }
            set
            {
                _isValidationButtonEnabled = value;
                RaisePropertyChanged("IsValidationButtonEnabled");
            }
        }

        public bool IsSyncWithPlc
        {
            get { return _isSyncWithPlc; }
            set
            {
                _isSyncWithPlc = value;
                RaisePropertyChanged("IsSyncWithPlc");
            }
        }

        public bool IsLaunchedByExternalApplication
        {
            get { return _isLaunchedByExternalApplication; }
            set
            {
                _isLaunchedByExternalApplication = value;
                RaisePropertyChanged("IsLaunchedByExternalApplication");
            }
        }

        public CultureInfo ApplicationCulture
        {
            get { return _applicationCulture; }
            set
            {
                _applicationCulture = value;
                RaisePropertyChanged("ApplicationCulture");
            }
        }
    }
}
