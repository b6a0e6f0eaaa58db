/*
 * Parses manifest text into a graph and passes each top-level child element to the loader
 * registered under that element's name. ManifestLoader owns the serializer factory and a
 * LoaderCollection. Loaders must be added before LoadManifest or Handle runs, because each call
 * dispatches only once. Handle drives the same path as a resource type handler, from raw bytes or
 * a string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace GalsaNia.Core.Resources
{
    public class LoaderCollection : IGraphLoader
    {
        Dictionary<string, IGraphLoader> _loaders = new Dictionary<string, IGraphLoader>();

        public LoaderCollection()
        {
        }

        public void AddLoader(string elementName, IGraphLoader loader)
        {
            // A second loader for the same element name replaces the first.
            _loaders[elementName] = loader;
        }

        public void RemoveLoader(string elementName)
        {
            if (_loaders.ContainsKey(elementName)) _loaders.Remove(elementName);
        }



        public void Load(IGraphSerializer data)
        {
            foreach (IGraphSerializer node in data.GetChildNodes("*"))
            {
                string nodeName = node.Name;
                // Elements with no registered loader are skipped silently.
                if (_loaders.ContainsKey(nodeName))
                {
                    _loaders[nodeName].Load(node);
                }
            }
        }
    }

    public class ManifestLoader : IManifestLoader , IResourceTypeHandler
    {
        public readonly IGraphSerializerFactory GraphSerializerFactory;
        public readonly LoaderCollection ManifestLoaders;

        public ManifestLoader(IGraphSerializerFactory factory)
        {
            this.GraphSerializerFactory = factory;
            this.ManifestLoaders = new LoaderCollection();
        }

        public void LoadManifest(string data)
        {
            IGraphSerializer serializer = this.GraphSerializerFactory.CreateSerializer("manifest", data);
            this.ManifestLoaders.Load(serializer);
        }

        public void AddLoader(string elementName, IGraphLoader loader)
        {
            ManifestLoaders.AddLoader(elementName, loader);
        }

        /// <summary>
        /// Because this is an iterator, nothing runs until the first MoveNext. The
        /// ArgumentException for other data types surfaces then, and the single null is yielded
        /// only after the load finishes.
        /// </summary>
        public IEnumerator Handle (ResourceDefinition def , object data)
        {
            var bytes = data as byte[];
            var text = data as string;
            string xml ;
            if ( bytes != null )
            {
                xml = Encoding.ASCII.GetString(bytes);
            }
            else if ( text != null )
            {
                xml = text;
            }
            else
                throw new ArgumentException("wrong type of data" , "data");
            this.LoadManifest(xml);
            yield return null;
        }
    }
}
