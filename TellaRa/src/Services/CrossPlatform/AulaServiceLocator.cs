using CommonServiceLocator;
using Unity;

namespace TellaRa.Services.CrossPlatform
{
    /// <summary>
    /// The service locator over the app's Unity container: ServiceLocator.Current resolves
    /// through it once the platform's start has set it.
    /// </summary>
    public class AulaServiceLocator : ServiceLocatorImplBase
    {
        private readonly IUnityContainer _container;

        public AulaServiceLocator(IUnityContainer container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key) => _container.Resolve(serviceType, key);

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => _container.ResolveAll(serviceType);
    }
}
