/*
 * Sets up the application's MEF container and lets Caliburn.Micro resolve services through it,
 * with IShell as the root view model. Configure builds a catalog from every assembly Caliburn
 * knows. It then registers fixed instances: the resource service, the event aggregator, the window
 * manager, a named vehicle Server and the container itself. GetInstance, GetAllInstances and
 * BuildUp answer the framework's lookups from that one container. Anything resolved through IoC
 * must therefore be exported in those assemblies or added in the batch.
 */
using Caliburn.Micro;
using EvdaVo.ViewModels;
using AlreTraUI;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Windows;
using System.Configuration;
using ClientServer;
using AlreTraServiceSystem.DomainModel;
using System.ComponentModel.Composition;

namespace EvdaVo
{
    public class AppBootstrapper : Bootstrapper<IShell>
    {
        CompositionContainer container;

        protected override void Configure()
        {
            #region 通过MEF将相关类归组到一个容器里
            var catalog = new AggregateCatalog(AssemblySource.Instance.Select(x =>
                      new AssemblyCatalog(x)).OfType<ComposablePartCatalog>().ToArray());
            container = new CompositionContainer(catalog);
            #endregion

            #region 将一些应用的核心对象注入进容器中
            CompositionBatch batch = new CompositionBatch();

            batch.AddExportedValue<IResourceService>(new ResourceService());
            batch.AddExportedValue<IEventAggregator>(new EventAggregator());
            batch.AddExportedValue<IWindowManager>(new Calinburn.MicroExtension.TelerikWindowManager());

            // The setting must read host:port. For example "server:9000" gives host "server" and
            // port 9000. A missing part makes the indexing or int.Parse throw at startup.
            string[] vehicleServerAddressParts = ConfigurationManager.AppSettings["vehicleServerAddress"].Split(':');
            string vehicleServerIP = vehicleServerAddressParts[0];
            int vehicleServerPort = int.Parse(vehicleServerAddressParts[1]);
            batch.AddExportedValue<Server>("VehicleServer", new Server(vehicleServerIP, vehicleServerPort, new VehicleSerializationMap()));

            //将container作为一个组件进行注入
            batch.AddExportedValue(container);

            container.Compose(batch); 
            #endregion

            //将MEF容器中已注册的值组装如实例中
            AttributedModelServices.ComposeParts(container, container.GetExportedValue<IResourceService>());

            AttributedModelServices.AddExportedValue(batch, container);
        }

        protected override object GetInstance(Type serviceType, string key)
        {
            // An explicit key wins over the type, so IoC.Get<Server>("VehicleServer") finds the
            // named export from Configure; only the first match is returned.
            var contract = string.IsNullOrEmpty(key) ? AttributedModelServices.GetContractName(serviceType) : key;
            var exports = container.GetExportedValues<object>(contract);

            if (exports.Any())
            {
                return exports.First();
            }

            throw new Exception(string.Format("Could not locate any instances of contract {0}.", contract));
        }

        protected override IEnumerable<object> GetAllInstances(Type serviceType)
        {
            return container.GetExportedValues<object>(AttributedModelServices.GetContractName(serviceType));
        }

        protected override void BuildUp(object instance)
        {
            container.SatisfyImportsOnce(instance);
        }
    }
}
