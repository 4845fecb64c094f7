/*
 * Tests that LanguageModule.Register makes ILanguageOperation resolve to one shared instance and
 * that its CheckActivation returns false here.
 */
using Alvario.Infrastructure.Interfaces;
using Alvario.Modules.Language;
using Unity;
using Xunit;

namespace Alvario.Modules.Language.Tests
{
    public class LanguageModuleTests
    {
        /// <summary>
        /// Each test builds a fresh container, so no registration or instance carries over between
        /// tests.
        /// </summary>
        static IUnityContainer RegisteredContainer()
        {
            var container = new UnityContainer();
            new LanguageModule().Register(container);
            return container;
        }

        [Fact]
        public void RegisterSharesOneLanguageController()
        {
            IUnityContainer container = RegisteredContainer();

            // Assert.Same checks reference identity, so equal but distinct instances would fail.
            Assert.Same(container.Resolve<ILanguageOperation>(), container.Resolve<ILanguageOperation>());
        }

        [Fact]
        public void CheckActivationIsRefusedByTheLicenceStandIn()
        {
            Assert.False(RegisteredContainer().Resolve<ILanguageOperation>().CheckActivation());
        }
    }
}
