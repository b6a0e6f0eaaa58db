namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// Handed in by the library's caller. A loader sets the definition's state to Loading while it
    /// works, hands the data to def.typeHandler, then sets Loaded or Failed.
    /// </summary>
    public interface IResourceLoader
    {
        void LoadResource(ResourceDefinition def);
    }
}
