// Stand-in for Caliburn.Micro 1.x (not served): the bootstrapper. Declared as an Application resource, it
// hooks Application.Startup; on startup it records the UI dispatcher, fills AssemblySource, calls
// Configure, points IoC at GetInstance/GetAllInstances/BuildUp, and shows the root model through the
// IWindowManager.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Caliburn.Micro
{
    public class Bootstrapper
    {
        public Bootstrapper()
        {
            if (Application.Current == null || DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }
            Application = Application.Current;
            Application.Startup += OnStartup;
        }

        private Application Application { get; set; }

        /// <summary>
        /// Sets up the runtime: UI dispatcher, assemblies, container, IoC.
        /// </summary>
        private void StartRuntime()
        {
            Execute.InitializeWithDispatcher();
            var assembly = Application.GetType().Assembly;
            if (!AssemblySource.Instance.Contains(assembly))
            {
                AssemblySource.Instance.Add(assembly);
            }

            Configure();
            IoC.GetInstance = GetInstance;
            IoC.GetAllInstances = GetAllInstances;
            IoC.BuildUp = BuildUp;
        }

        protected virtual void Configure()
        {
        }

        protected virtual object GetInstance(Type service, string key)
        {
            return Activator.CreateInstance(service);
        }

        protected virtual IEnumerable<object> GetAllInstances(Type service)
        {
            return new[] { Activator.CreateInstance(service) };
        }

        protected virtual void BuildUp(object instance)
        {
        }

        private void OnStartup(object sender, StartupEventArgs e)
        {
            StartRuntime();
            DisplayRootView();
        }

        /// <summary>
        /// Shows the root view (in Bootstrapper&lt;TRootModel&gt;).
        /// </summary>
        protected virtual void DisplayRootView()
        {
        }
    }

    public class Bootstrapper<TRootModel> : Bootstrapper
    {
        protected override void DisplayRootView()
        {
            var root = IoC.Get<TRootModel>();
            IoC.Get<IWindowManager>().ShowWindow(root);
        }
    }
}
