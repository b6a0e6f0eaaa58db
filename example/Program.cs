/*
 * Loads a manifest file through the resource pipeline and prints what it loaded. It can then call
 * one JSON-RPC method. Main registers a ManifestLoader and a ResourceManager with each other, adds
 * a file loader and a text handler, and loads the manifest named by the first argument. It then
 * prints each definition the file loader was given, with its final state, and the manager's
 * preload status. With three or more arguments it sends the named method to the service URL. The
 * remaining arguments go as double params, and Main waits for the result or the error to print.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GalsaNia.Core.Resources;
using GalsaNia.Core.Util;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Core.WebServices.JsonRPC;
using GalsaNia.Core.WebServices.RemoteServices;

namespace Example
{
    /// <summary>
    /// Reads the file at a definition's url, relative to the manifest's folder, and hands its bytes
    /// to the definition's type handler.
    /// </summary>
    public class FileResourceLoader : IResourceLoader
    {
        public readonly List<ResourceDefinition> Loaded = new List<ResourceDefinition>();
        private readonly string _folder;

        public FileResourceLoader(string folder)
        {
            _folder = folder;
        }

        public void LoadResource(ResourceDefinition def)
        {
            // Recorded before the read, so a definition whose file is missing is still listed by
            // Main, with state Failed.
            Loaded.Add(def);
            def.state = ResourceState.Loading;
            try
            {
                // The handler's enumerator is run to its end right here, so every step it yields
                // has finished before the state becomes Loaded. An exception from reading the file
                // or from any step goes to the catch instead.
                IEnumerator steps = def.typeHandler.Handle(def, File.ReadAllBytes(Path.Combine(_folder, def.location)));
                while (steps.MoveNext())
                {
                }
                def.state = ResourceState.Loaded;
            }
            catch (Exception e)
            {
                Logger.Log(e.GetFormatted(), LogLevel.Error);
                def.state = ResourceState.Failed;
            }
        }
    }

    public class TextHandler : IResourceTypeHandler
    {
        public IEnumerator Handle(ResourceDefinition def, object data)
        {
            Console.WriteLine(def.name + " says: " + Encoding.UTF8.GetString((byte[]) data).Trim());
            yield return null;
        }
    }

    /// <summary>
    /// Usage: example MANIFEST [SERVICE_URL METHOD PARAM...]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Subscribed first, so errors logged while the manifest loads, such as a file loader
            // failure, also reach the console.
            Logger.LoggingMessage += (sender, e) => Console.WriteLine("[" + e.level + "] " + e.message);

            var resources = new ResourceManager();
            var manifests = new ManifestLoader(new XmlGraphSerializerFactory());
            // The argument is made absolute before its folder is taken, so a relative path such as
            // data/m.xml resolves the same way from any working directory.
            var files = new FileResourceLoader(Path.GetDirectoryName(Path.GetFullPath(args[0])));
            // The two are registered with each other. A manifest's resources element goes to the
            // manager, and a resource of type manifest goes back to the manifest loader.
            manifests.AddLoader("resources", resources);
            resources.AddResourceTypeHandler("manifest", manifests);
            resources.AddResourceTypeHandler("text", new TextHandler());
            resources.AddResourceLoader("file", files);

            manifests.LoadManifest(File.ReadAllText(args[0]));
            foreach (ResourceDefinition def in files.Loaded)
                Console.WriteLine(def.name + ": " + def.state);
            Console.WriteLine("IsPreloadDone: " + resources.IsPreloadDone);

            if (args.Length < 3)
                return;
            var call = new JsonRpcAsyncCall<double>(new BaseService(args[1]), "", args[2]);
            call.ResultReceived += result => Console.WriteLine(args[2] + " returned " + result);
            // WebLogger.Log logs the error message and each data item at Error level, and the
            // handler above prints that line.
            call.ErrorReceived += WebLogger.Log;
            var parameters = new object[args.Length - 3];
            for (int i = 3; i < args.Length; i++)
                parameters[i - 3] = double.Parse(args[i], CultureInfo.InvariantCulture);
            // Main would otherwise return and end the process before the reply arrives.
            call.Call(parameters).Wait();
        }
    }
}
