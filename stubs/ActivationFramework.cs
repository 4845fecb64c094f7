// Stand-in for the activation framework (a licence service), which can't be had here.
// It always refuses: every delegate it hands out is a Func<int> that answers 0 (not activated).
using System;

namespace DevMateKit.DMActivation.API
{
    public class ActivationFramework
    {
        public static ActivationFramework Current { get; } = new ActivationFramework();

        public Delegate FindDelegate(int id)
        {
            return new Func<int>(() => 0);
        }
    }
}
