/*
 * Supplies the language module's activation check; the IController methods do nothing.
 */
using Alvario.Infrastructure.Interfaces;
using DevMateKit;
using Unity;
using System;

namespace Alvario.Modules.Language
{
    class LanguageController : ILanguageOperation, IController
    {
        readonly IUnityContainer container;

        public LanguageController(IUnityContainer container)
        {
            this.container = container;
        }

        #region IController Members

        public void Initialize()
        {
        }

        public void Run()
        {
        }

        #endregion

        #region ILanguageOperation Members
        public bool CheckActivation()
        {
            Common.DevMateCmpc.Current.CheckDevMate();
            try
            {
                // The delegate found under this id is called as a Func<int>, and only a result of
                // 1 counts as activated. Any exception inside the try, such as a missing delegate
                // or one of another type, gives false, but CheckDevMate runs outside it.
                if ((DevMateKit.DMActivation.API.ActivationFramework.Current.FindDelegate(14027587) as Func<int>).Invoke() == 1)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }
        #endregion
    }
}
