/*
 * Creates root nodes, empty or parsed from text, and packs a graph to base64 and back; an unpacked
 * graph has the same outer XML as the one that was packed.
 */
namespace GalsaNia.Core.Resources
{
    public interface IGraphSerializerFactory
    {
        IGraphSerializer CreateSerializer(string rootnodename);
        IGraphSerializer CreateSerializer(string rootnodename, string data);
        string PackBase64(IGraphSerializer dataNode);
        IGraphSerializer UnpackBase64(string data, string rootNode = "manifest");
    }
}
