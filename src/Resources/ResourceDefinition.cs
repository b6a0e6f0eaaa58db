/*
 * Mutable record for one resource entry: names, locations, loader, type handler, load flags and
 * state. @base escapes the keyword so the field is named base.
 */
namespace GalsaNia.Core.Resources
{
    public class ResourceDefinition
    {
        public string @base;
        public string name;
        public string loader;
        public string location;
        public string editorlocation;
        public string type = null;
        public string resourceSuffix;
        public bool preload;
        public IResourceTypeHandler typeHandler;
        public bool isAssetBundle;
        public ResourceState state;
        public bool lowMem;
    }
}
