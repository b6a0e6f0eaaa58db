/*
 * Builds XML-backed graph serializers, either empty or parsed from text. It also packs a graph
 * into a Base64 string of LZMA-compressed UTF-8 XML, and unpacks it again. The packed layout is 5
 * LZMA property bytes, then an 8-byte BitConverter length of the uncompressed bytes, then the
 * compressed stream. UnpackBase64 reads those fields in the same order and parses the result with
 * CreateSerializer.
 */
using System.Xml;
using System.IO;
using SevenZip.Compression.LZMA;
using System.Text;
using System;

namespace GalsaNia.Core.Resources
{
    public class XmlGraphSerializerFactory : IGraphSerializerFactory
    {
        public IGraphSerializer CreateSerializer(string rootnodename)
        {
            var doc = new XmlDocument();
            var node = doc.CreateElement(rootnodename);
            doc.AppendChild(node);
            return new XmlHelper(node);
        }

        public IGraphSerializer CreateSerializer(string rootnodename, string data)
        {
            var doc = new XmlDocument();
            // A null resolver keeps the parser from fetching external DTDs or entities that the
            // text refers to.
            doc.XmlResolver = null;
            doc.LoadXml(data);
            // The indexer picks the document's first child element with this name.
            return new XmlHelper(doc[rootnodename]);
        }

        public string PackBase64(IGraphSerializer dataNode)
        {
            var source = new MemoryStream();

            var streamWriter = new StreamWriter(source, Encoding.UTF8);
            streamWriter.Write(dataNode.GetAsString("\r\n"));
            streamWriter.Flush();
            // Rewind so the encoder reads from the start, since writing left the position at the
            // end.
            source.Seek(0, SeekOrigin.Begin);

            var destination = new MemoryStream();
            var encoder = new SevenZip.Compression.LZMA.Encoder();
            encoder.WriteCoderProperties(destination);
            destination.Write(BitConverter.GetBytes(source.Length), 0, 8);
            encoder.Code(source, destination, source.Length, -1, null);
            destination.Flush();

            return Convert.ToBase64String(destination.ToArray());
        }

        public IGraphSerializer UnpackBase64(string data, string rootNode = "manifest")
        {
            var bytes = Convert.FromBase64String(data);
            var source = new MemoryStream(bytes);
            var destination = new MemoryStream();

            var properties = new byte[5];
            source.Read(properties, 0, properties.Length);

            var fileLengthBytes = new byte[8];
            source.Read(fileLengthBytes, 0, fileLengthBytes.Length);
            var fileLength = BitConverter.ToInt64(fileLengthBytes, 0);

            var decoder = new SevenZip.Compression.LZMA.Decoder();
            decoder.SetDecoderProperties(properties);
            // fileLength tells the decoder how many bytes to produce, for example 1000 for a text
            // that was 1000 bytes before packing.
            decoder.Code(source, destination, source.Length, fileLength, null);
            destination.Flush();
            destination.Seek(0, SeekOrigin.Begin);

            var reader = new StreamReader(destination, Encoding.UTF8);

            return CreateSerializer(rootNode, reader.ReadToEnd());
        }
    }
}
