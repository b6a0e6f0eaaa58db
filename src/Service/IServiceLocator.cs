/*
 * Type of the object held by ServiceLocator.Instance, which can be set only once.
 */
namespace GalsaNia.Core.Service
{
    public interface IServiceLocator
    {
    }
}
