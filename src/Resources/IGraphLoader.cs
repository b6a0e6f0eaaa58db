/*
 * Receives one graph node to read; the manager takes a manifest's resources element through it.
 */
namespace GalsaNia.Core.Resources
{
    public interface IGraphLoader
    {
        void Load(IGraphSerializer data);
    }
}
