/*
 * Parses manifest text and hands each child element to the loader registered for its name;
 * children with no loader are skipped.
 */
namespace GalsaNia.Core.Resources
{
    public interface IManifestLoader
    {
        void LoadManifest(string data);
        void AddLoader(string elementName, IGraphLoader loader);
    }
}
