/*
 * xUnit tests for the resource pipeline. They cover the XML graph serializer and its base64
 * packing, manifest parsing into definitions, ResourceManager's load rules and preload tracking,
 * and the Definitions base. xUnit builds a fresh instance for each test, so the constructor wires
 * a new manager and manifest loader into each other every time. TestLoader reads no data: a load
 * only records the definition and sets the state held in After.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalsaNia.Core.Resources;
using Xunit;

namespace GalsaNia.Core.Tests
{
    public enum Terrain
    {
        Grass,
        Water
    }

    public class ResourceTests
    {
        private readonly XmlGraphSerializerFactory _factory = new XmlGraphSerializerFactory();
        private readonly ResourceManager _manager = new ResourceManager();
        private readonly ManifestLoader _manifests;
        private readonly TestLoader _loader = new TestLoader();
        private readonly TextHandler _handler = new TextHandler();

        /// <summary>
        /// Stands in for the engine's loader: records each definition and leaves it in the state
        /// that the test sets.
        /// </summary>
        private class TestLoader : IResourceLoader
        {
            /// <summary>
            /// Definitions passed to LoadResource, in call order.
            /// </summary>
            public readonly List<ResourceDefinition> Loaded = new List<ResourceDefinition>();
            /// <summary>
            /// The state each load ends in; tests set Loading to model a load that is still
            /// running.
            /// </summary>
            public ResourceState After = ResourceState.Loaded;

            public void LoadResource(ResourceDefinition def)
            {
                Loaded.Add(def);
                def.state = After;
            }
        }

        private class TextHandler : IResourceTypeHandler
        {
            public IEnumerator Handle(ResourceDefinition def, object data)
            {
                // A single empty step; no test here runs it, since TestLoader never calls
                // handlers.
                yield return null;
            }
        }

        /// <summary>
        /// Exposes the protected AddDefinition so tests can fill the table.
        /// </summary>
        private class TerrainDefinitions : Definitions<string, int>
        {
            public void Add(string key, int value)
            {
                AddDefinition(key, value);
            }
        }

        public ResourceTests()
        {
            _manifests = new ManifestLoader(_factory);
            _manifests.AddLoader("resources", _manager);
            _manager.AddResourceTypeHandler("manifest", _manifests);
            _manager.AddResourceTypeHandler("text", _handler);
            _manager.AddResourceLoader("file", _loader);
        }

        private static string Manifest(string resources)
        {
            return "<manifest><resources>" + resources + "</resources></manifest>";
        }

        private static string Resource(string name, bool preload)
        {
            // preload is written from a bool, giving True or False. For example, ("welcome", true)
            // gives url welcome.txt.
            return "<resource name=\"" + name + "\" url=\"" + name + ".txt\" loader=\"file\" type=\"text\" preload=\"" + preload + "\" />";
        }

        [Fact]
        public void XmlSerializerEditsAGraph()
        {
            IGraphSerializer map = _factory.CreateSerializer("map");
            IGraphSerializer a = map.CreateChildNode("cell");
            // The apostrophe checks that FindChildNode still matches such a value later.
            a.SetAttribute("id", "it's");
            a.SetAttribute("x", (object) 4);
            a.SetAttribute("terrain", (object) Terrain.Water);
            IGraphSerializer b = map.CreateChildNode("cell");
            b.SetAttribute("id", "b");
            b.SetAttribute("terrain", "Water");

            Assert.Equal(4, a.GetAttribute<int>("x"));
            // b has no x, so the default 7 comes back.
            Assert.Equal(7, b.GetAttribute("x", 7));
            // The enum set as an object is stored as its number, while b stores the name; both
            // parse back to Water.
            Assert.Equal("1", a.GetAttribute("terrain"));
            Assert.Equal(Terrain.Water, a.GetAttribute<Terrain>("terrain"));
            Assert.Equal(Terrain.Water, b.GetAttribute<Terrain>("terrain"));
            Assert.Equal("4", map.FindChildNode("cell", "id", "it's").GetAttribute("x"));
            Assert.Null(map.FindChildNode("cell", "id", "c"));

            Assert.Equal("map", a.GetParent().Name);
            Assert.Null(map.GetParent());
            // b moves one place earlier, ahead of a.
            map.MoveChildNode(b, -1);
            Assert.Equal("b", map.GetChildNode("cell", 0).GetAttribute("id"));
            map.RemoveChildNode(a);
            // Although the call is made on b, the whole tree prints from the root. After a is
            // removed, only b remains, indented two spaces, with the given line ending.
            Assert.Equal("<map>\n  <cell id=\"b\" terrain=\"Water\" />\n</map>", b.GetAsString("\n"));

            // The text printed with the default line ending parses back into the same tree.
            IGraphSerializer parsed = _factory.CreateSerializer("map", map.GetAsString());
            Assert.Equal("map", parsed.Name);
            Assert.Equal(new[] { "b" }, parsed.GetChildNodes().Select(each => each.GetAttribute("id")));
        }

        [Fact]
        public void PackBase64RoundTripsAGraph()
        {
            IGraphSerializer manifest = _factory.CreateSerializer("manifest", Manifest(Resource("welcome", true)));
            // Compared as outer XML, because the two roots are different objects.
            Assert.Equal(manifest.OuterXml(), _factory.UnpackBase64(_factory.PackBase64(manifest)).OuterXml());
        }

        [Fact]
        public void ManifestResourcesAreRegisteredAndPreloaded()
        {
            _manifests.LoadManifest(Manifest(Resource("welcome", true) + Resource("credits", false)));
            // Only the preload resource is loaded while the manifest is read; credits waits until
            // it is asked for.
            ResourceDefinition welcome = _loader.Loaded.Single();
            Assert.Equal("welcome", welcome.name);
            Assert.Equal("welcome.txt", welcome.location);
            // The type "text" resolved to the handler registered for it.
            Assert.Same(_handler, welcome.typeHandler);
            Assert.True(_manager.IsPreloadDone);

            // true means a load was started.
            Assert.True(_manager.LoadResource("credits"));
            Assert.Equal("credits", _loader.Loaded[1].name);
        }

        [Fact]
        public void ManifestLoaderSkipsChildrenWithNoLoaderAndNamesFallBackToTheUrl()
        {
            // No loader is registered for sounds, so boom is never loaded. The resource with no
            // name takes its url, a.txt, as its name.
            _manifests.LoadManifest("<manifest><sounds>" + Resource("boom", true) + "</sounds>"
                                    + "<resources><resource url=\"a.txt\" loader=\"file\" type=\"text\" preload=\"true\" /></resources></manifest>");
            Assert.Equal("a.txt", _loader.Loaded.Single().name);
        }

        [Fact]
        public void ManifestHandlerLoadsBytesOrTextWhenAdvancedAndRefusesOtherData()
        {
            // Handle does nothing until the first MoveNext, which loads the manifest decoded from
            // the bytes.
            IEnumerator steps = _manifests.Handle(null, Encoding.ASCII.GetBytes(Manifest(Resource("welcome", true))));
            Assert.Empty(_loader.Loaded);
            Assert.True(steps.MoveNext());
            Assert.Equal("welcome", _loader.Loaded.Single().name);

            _manifests.Handle(null, Manifest(Resource("level", true))).MoveNext();
            Assert.Equal("level", _loader.Loaded[1].name);

            // The type check also waits for MoveNext, so an int only throws there.
            IEnumerator wrong = _manifests.Handle(null, 42);
            Assert.Throws<ArgumentException>(() => wrong.MoveNext());
        }

        [Fact]
        public void LoadResourceRefusesAResourceThatIsLoadingOrLoaded()
        {
            _manifests.LoadManifest(Manifest(Resource("map", false)));
            // Loads now stay in Loading, so a second request straight after the first is refused.
            _loader.After = ResourceState.Loading;
            Assert.True(_manager.LoadResource("map"));
            Assert.False(_manager.LoadResource("map"));
            _manager.GetResourceDefinition("map").state = ResourceState.Loaded;
            // A Loaded resource is refused too, while the Failed state below allows a retry, which
            // makes two loads in total.
            Assert.False(_manager.LoadResource("map"));
            _manager.GetResourceDefinition("map").state = ResourceState.Failed;
            Assert.True(_manager.LoadResource("map"));
            Assert.Equal(2, _loader.Loaded.Count);
        }

        [Fact]
        public void ANameRequestedBeforeItIsRegisteredLoadsOnRegistration()
        {
            // An unknown name is accepted and remembered; registering it later starts its load.
            Assert.True(_manager.LoadResource("later"));
            Assert.Empty(_loader.Loaded);
            _manifests.LoadManifest(Manifest(Resource("later", false)));
            Assert.Equal("later", _loader.Loaded.Single().name);
        }

        [Fact]
        public void IsPreloadDoneWaitsForLoadingPreloadsAndCountsFailedOnes()
        {
            _loader.After = ResourceState.Loading;
            _manifests.LoadManifest(Manifest(Resource("welcome", true) + Resource("credits", false)));
            // The only preload resource is still Loading.
            Assert.False(_manager.IsPreloadDone);
            _loader.Loaded.Single().state = ResourceState.Failed;
            // Failed counts as done, and the non-preload credits is never waited on.
            Assert.True(_manager.IsPreloadDone);
        }

        [Fact]
        public void DefinitionsAddFindListAndGetEntries()
        {
            var definitions = new TerrainDefinitions();
            definitions.Add("grass", 1);
            definitions.Add("water", 2);
            // A repeated key replaces the value but keeps its first position, so the keys stay
            // grass, water and the entries are 3, 2.
            definitions.Add("grass", 3);

            int value;
            Assert.True(definitions.Contains("water", out value));
            Assert.Equal(2, value);
            Assert.False(definitions.Contains("lava"));
            Assert.Equal(new[] { "grass", "water" }, definitions.GetKeys());
            Assert.Equal(new[] { 3, 2 }, definitions.GetEntries());
            Assert.Equal(3, definitions.GetEntry("grass"));
            // A missing key throws a plain Exception with this message.
            Assert.Equal("Key lava not found", Assert.Throws<Exception>(() => definitions.GetEntry("lava")).Message);
        }
    }
}
