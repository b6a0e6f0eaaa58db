/*
 * Keeps resource definitions by name, loaders by location key and handlers by type. LoadResource
 * gives false for a resource that is already loading or loaded.
 */
namespace GalsaNia.Core.Resources
{
    public interface IResourceManager
    {
        ResourceDefinition GetResourceDefinition(string name);
        bool LoadResource(string name);
        void AddResourceLoader(string location, IResourceLoader loader);
        void AddResourceTypeHandler(string type, IResourceTypeHandler handler);
        bool IsPreloadDone { get; }
    }
}
