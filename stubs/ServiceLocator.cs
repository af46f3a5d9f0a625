// Stand-in for CommonServiceLocator 1.3's Microsoft.Practices.ServiceLocation namespace (1.3 is not served):
// hands on to NuGet's CommonServiceLocator 2.0.5.
using CommonServiceLocator;

namespace Microsoft.Practices.ServiceLocation
{
    public static class ServiceLocator
    {
        public static IServiceLocator Current
        {
            get { return CommonServiceLocator.ServiceLocator.Current; }
        }

        public static void SetLocatorProvider(ServiceLocatorProvider newProvider)
        {
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(newProvider);
        }
    }
}
