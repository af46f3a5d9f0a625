/*
 * Builds a small service locator that holds one instance per interface: the event aggregator, the
 * workspace controller and the validation service. It installs that locator as the global one and
 * then creates the main presenter. The workspace's copy service is kept registered with
 * CopyManager only while the presenter has a project open.
 */
using System;
using System.Collections.Generic;
using CommonServiceLocator;
using JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleProgramWorkspace;
using JaldeMex.Automation.SoMachineBasic.Business.Services.Program;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Common;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Main;
using Microsoft.Practices.Prism.Events;

namespace JaldeMex.Automation.SoMachineBasic.UI
{
    /// <summary>
    /// Joins the program's parts before its window opens.
    /// </summary>
    public static class Bootstrapper
    {
        public static MainPresenter Run()
        {
            var programWorkspaceController = new ProgramWorkspaceController();
            var container = new Container();
            container.Register<IEventAggregator>(new EventAggregator());
            container.Register<IProgramWorkspaceController>(programWorkspaceController);
            container.Register<IProgramValidationService>(new ProgramValidationService());
            // The provider must be set before Run returns, because MainWindow's constructor reads
            // its services from ServiceLocator.Current.
            Microsoft.Practices.ServiceLocation.ServiceLocator.SetLocatorProvider(() => container);

            var presenter = new MainPresenter();
            PresenterHelper.Presenter = presenter;
            // The workspace copies and pastes while a project is open.
            presenter.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != "CurrentProject")
                    return;
                // The service is removed on every CurrentProject change and added back only when a
                // project is open, so closing a project leaves it out.
                CopyManager.RemoveCopyService(programWorkspaceController);
                if (presenter.CurrentProject != null)
                    CopyManager.AddCopyService(programWorkspaceController);
            };
            return presenter;
        }

        /// <summary>
        /// One instance a type.
        /// </summary>
        private class Container : ServiceLocatorImplBase
        {
            private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

            public void Register<T>(T instance)
            {
                // Registering the same type again replaces the earlier instance.
                _instances[typeof(T)] = instance;
            }

            protected override object DoGetInstance(Type serviceType, string key)
            {
                // The key is ignored. An unregistered type fails the dictionary lookup, and the
                // locator base class reports that failure as an activation error.
                return _instances[serviceType];
            }

            protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
            {
                object instance;
                // An unregistered type gives an empty sequence rather than an error.
                return _instances.TryGetValue(serviceType, out instance) ? new[] { instance } : new object[0];
            }
        }
    }
}
