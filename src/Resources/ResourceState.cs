/*
 * Lifecycle states that a loader sets on a resource definition.
 */
namespace GalsaNia.Core.Resources
{
    public enum ResourceState
    {
        Unloaded,
        Loading,
        Loaded,
        LoadedUnloaded,
        Failed
    }
}
