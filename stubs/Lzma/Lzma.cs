// Stand-in for the LZMA SDK (SevenZip.Compression.LZMA), which NuGet does not serve here: only the
// members that XmlGraphSerializerFactory calls, handing the work on to the SharpCompress package.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
    public class Encoder
    {
        private LzmaStream _stream;

        /// <summary>
        /// Writes the 5 property bytes; the stream opened here writes what Code compresses after
        /// whatever the caller puts between the two calls.
        /// </summary>
        public void WriteCoderProperties(Stream outStream)
        {
            _stream = new LzmaStream(LzmaEncoderProperties.Default, false, outStream);
            outStream.Write(_stream.Properties, 0, _stream.Properties.Length);
        }

        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            inStream.CopyTo(_stream);
            _stream.Dispose();
        }
    }

    public class Decoder
    {
        private readonly SharpCompress.Compressors.LZMA.Decoder _decoder = new SharpCompress.Compressors.LZMA.Decoder();

        public void SetDecoderProperties(byte[] properties)
        {
            _decoder.SetDecoderProperties(properties);
        }

        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            _decoder.Code(inStream, outStream, inSize, outSize, progress);
        }
    }
}
