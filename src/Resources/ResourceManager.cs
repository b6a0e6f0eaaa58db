/*
 * Keeps a registry of resource definitions read from a graph, hands each load to a loader chosen
 * by the definition's loader key, and reports whether preloading has finished. Load walks the
 * "resource" child nodes and registers each as an Unloaded definition; preload entries and names
 * that were requested before they were registered are loaded at once. Loaders and type handlers
 * must be added before Load or LoadResource runs, because those dictionaries are read through the
 * indexer, which throws KeyNotFoundException for an unknown key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Core.Resources
{
    public class ResourceManager : IGraphLoader, IResourceManager
    {
        /// <summary>
        /// Keyed by resource name; registering a second definition with the same name replaces the
        /// first.
        /// </summary>
        private Dictionary<string, ResourceDefinition> _resources;

        private Dictionary<string, IResourceLoader> _loaders;
        private Dictionary<string, IResourceTypeHandler> _typeHandlers;

        /// <summary>
        /// Names passed to LoadResource before any definition with that name existed; registering
        /// such a name later starts its load.
        /// </summary>
        private HashSet<string> _unknownRequestedResources;

        public ResourceManager()
        {
            _resources = new Dictionary<string, ResourceDefinition>();

            _loaders = new Dictionary<string, IResourceLoader>();
            _typeHandlers = new Dictionary<string, IResourceTypeHandler>();

            _unknownRequestedResources = new HashSet<string>();
        }


        /// <summary>
        /// Returns null for an unknown name; otherwise it reattaches the handler registered for the
        /// definition's type on every call.
        /// </summary>
        public ResourceDefinition GetResourceDefinition(string name)
        {
            if (!_resources.ContainsKey(name))
                return null;
            var resource = _resources[name];
            resource.typeHandler = _typeHandlers[resource.type];
            return resource;
        }

        public bool LoadResource(string name)
        {
            var resource = GetResourceDefinition(name);
            // Only an Unloaded, LoadedUnloaded or Failed definition may start a load, so one
            // already loading or loaded returns false; an unknown name is queued and still returns
            // true.
            if (resource != null && resource.state != ResourceState.Unloaded && resource.state != ResourceState.LoadedUnloaded && resource.state != ResourceState.Failed)
                return false;
            if (resource != null)
                _loaders[resource.loader].LoadResource(resource);
            else
                _unknownRequestedResources.Add(name);
            return true;
        }

        public void AddResourceLoader(string location, IResourceLoader loader)
        {
            _loaders[location] = loader;
        }

        public void AddResourceTypeHandler(string type, IResourceTypeHandler handler)
        {
            _typeHandlers[type] = handler;
        }

        public void Load(IGraphSerializer element)
        {
            foreach (var resource in element.GetChildNodes("resource"))
            {
                RegisterResource(resource);
            }
        }

        private void RegisterResource(IGraphSerializer resourceNode)
        {
            var def = new ResourceDefinition();
            if (resourceNode.HasAttribute("base"))
                def.@base = resourceNode.GetAttribute("base");
            // With no name attribute the url attribute is used, and with neither the name is an
            // empty string.
            def.name = resourceNode.GetAttribute("name", resourceNode.GetAttribute("url", ""));
            def.loader = resourceNode.GetAttribute("loader");
            def.type = resourceNode.GetAttribute("type");
            // Any name containing "scatter" has its type forced to multispriteSpritesheet,
            // whatever the type attribute says.
            if (def.name.Contains("scatter"))
                def.type = "multispriteSpritesheet";
            def.location = resourceNode.GetAttribute("url");
            // bool.Parse throws FormatException for anything other than true or false in any
            // casing, so a malformed flag stops the whole Load.
            def.preload =bool.Parse(resourceNode.GetAttribute("preload", "false"));
            def.isAssetBundle = bool.Parse(resourceNode.GetAttribute("assetbundle", "false"));
            def.lowMem = bool.Parse(resourceNode.GetAttribute("lowmem", "false"));
            def.resourceSuffix = resourceNode.GetAttribute("suffix", "");
            def.editorlocation = resourceNode.GetAttribute("editorurl", "");

            RegisterResource(def);
        }


        private void RegisterResource(ResourceDefinition def)
        {
            _resources[def.name] = def;
            // The state is set before the load checks, because LoadResource only starts a load
            // from Unloaded, LoadedUnloaded or Failed.
            def.state = ResourceState.Unloaded;

            // A pending request is handled first, and the else keeps an entry that is both pending
            // and preload from being loaded twice.
            if (_unknownRequestedResources.Contains(def.name))
            {
                _unknownRequestedResources.Remove(def.name);
                LoadResource(def.name);
            }
            else if (def.preload)
                LoadResource(def.name);
        }


        public bool IsPreloadDone
        {
            get
            {
                // Definitions without preload are ignored, so with none this is true; Failed
                // counts as done, so a failed preload does not keep this false.
                return _resources.Values.Where(each => each.preload).All(each => each.state == ResourceState.Loaded || each.state == ResourceState.LoadedUnloaded || each.state == ResourceState.Failed);
            }
        }
    }
}
