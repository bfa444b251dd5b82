using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Model.Settings;

namespace Serialization
{
    /// <summary>
    /// Server side: an object graph to gzipped binary-formatter bytes.
    /// </summary>
    public static class Server
    {
        public static modZipClass Serialize(object vContent)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(stream, CompressionMode.Compress, true))
                    new BinaryFormatter().Serialize(zip, new object[] { vContent });
                return new modZipClass { ZipFileBytes = stream.ToArray() };
            }
        }
    }

    /// <summary>
    /// Client side: reads back what a job returned, whether the objects themselves (Data), the
    /// serialised bytes, or a zip archive holding the serialised file.
    /// </summary>
    public static class Client
    {
        public static object Deserialize(modZipClass vZip)
        {
            if (vZip == null) return null;
            if (vZip.ZipFileBytes == null) return vZip.Data;
            byte[] bytes = vZip.ZipFileBytes;
            if (vZip.IsCompressed)
            {
                using (ZipArchive archive = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                using (Stream entry = archive.Entries.First().Open())
                using (MemoryStream content = new MemoryStream())
                {
                    entry.CopyTo(content);
                    bytes = content.ToArray();
                }
            }
            using (GZipStream zip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
                return ((object[])new BinaryFormatter().Deserialize(zip))[0];
        }

        public static T UnZipFile<T>(modZipClass vZip)
        {
            return (T)Deserialize(vZip);
        }
    }
}
