/*
 * Exposes one shared instance whose CheckDevMate returns quietly when the activation framework's
 * static Current is set, and throws InvalidOperationException when it is null.
 */
using DevMateKit.DMActivation.API;
using System;

namespace Alvario.Common
{
    public class DevMateCmpc
    {
        public static DevMateCmpc Current { get; } = new DevMateCmpc();

        public void CheckDevMate()
        {
            if (ActivationFramework.Current == null)
            {
                throw new InvalidOperationException("The activation framework is not available.");
            }
        }
    }
}
