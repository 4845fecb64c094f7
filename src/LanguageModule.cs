/*
 * Registers LanguageController as the container's single shared ILanguageOperation, so every
 * resolve gets the same instance.
 */
using Alvario.Infrastructure.Interfaces;
using Unity;
using Unity.Lifetime;

namespace Alvario.Modules.Language
{
    public class LanguageModule : IModule
    {
        #region IModule Members

        public void Register(IUnityContainer container)
        {
            container.RegisterType<ILanguageOperation, LanguageController>(new ContainerControlledLifetimeManager());
        }

        #endregion
    }
}
