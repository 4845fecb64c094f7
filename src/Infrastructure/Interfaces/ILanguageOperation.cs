/*
 * The abstraction the host resolves from the container to ask, as a bool, whether activation
 * succeeded.
 */
namespace Alvario.Infrastructure.Interfaces
{
    public interface ILanguageOperation
    {
        bool CheckActivation();
    }
}
