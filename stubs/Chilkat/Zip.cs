// Stand-in for the Chilkat zip component: only the members src/ServerZip.cs calls, zipping
// for real with the framework's zip classes. No unlock code is accepted.
using System.IO;
using System.IO.Compression;

namespace Chilkat
{
    public class Zip
    {
        private string _ZipPath;
        private string _SourcePath;

        public string TempDir { get; set; }

        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        public bool NewZip(string zipPath)
        {
            _ZipPath = zipPath;
            _SourcePath = null;
            return true;
        }

        public bool AppendOneFileOrDir(string fileOrDirPath, bool saveExtraPath)
        {
            if (!File.Exists(fileOrDirPath) && !Directory.Exists(fileOrDirPath)) return false;
            // Each call replaces the one path kept, and saveExtraPath is ignored here, unlike
            // Chilkat, which adds every appended path to the zip.
            _SourcePath = fileOrDirPath;
            return true;
        }

        public bool WriteZipAndClose()
        {
            if (_ZipPath == null || _SourcePath == null) return false;
            if (File.Exists(_ZipPath)) File.Delete(_ZipPath);
            if (Directory.Exists(_SourcePath))
            {
                ZipFile.CreateFromDirectory(_SourcePath, _ZipPath, CompressionLevel.Optimal, true);
            }
            else
            {
                using (ZipArchive archive = ZipFile.Open(_ZipPath, ZipArchiveMode.Create))
                    archive.CreateEntryFromFile(_SourcePath, Path.GetFileName(_SourcePath));
            }
            _ZipPath = _SourcePath = null;
            return true;
        }
    }
}
