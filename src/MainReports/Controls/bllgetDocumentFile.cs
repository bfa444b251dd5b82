/*
 * Reads requested document files from under the application's base directory and returns their
 * contents as a serialized list of byte arrays. getDocumentFile resolves each requested folder and
 * file name through ResolveDocumentPath, which rejects paths outside the base directory. Existing
 * files are then read through ConvertFileToByteArr, and a missing or rejected file is skipped and
 * reported through the out message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enumeration;
using Model;
using Model.MainReports.Controls;
using Model.Settings;
using Model.User;
using Serialization;
using System.IO;

namespace BusinessLogicLayer.MainReports.Controls
{
    public sealed class bllgetDocumentFile
    {
        public modUsers CurModUser { get; set; }

        public bllgetDocumentFile(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// The out message reflects the latest document processed. A later successful read resets
        /// it to empty, so a not-found message survives only if no successful read follows it. Read
        /// failures are passed to ExceptionFormating.SendMessage. The returned list holds the files
        /// in request order, minus any that were skipped.
        /// </summary>
        public modZipClass getDocumentFile(List<modgetDocumentFile> vDocumentFile,out string vMessage)
        {
            vMessage = string.Empty;
            var _ApplicationPath = AppDomain.CurrentDomain.BaseDirectory;
            List<byte[]> vByteList = new List<byte[]>();

            foreach (var vDocument in vDocumentFile)
            {
                var vPath = ResolveDocumentPath(_ApplicationPath, vDocument.Folder, vDocument.FileName);
                if (vPath != null && File.Exists(vPath))
                {
                    var arrFile = ConvertFileToByteArr(vPath, out vMessage);
                    if (string.IsNullOrWhiteSpace(vMessage))
                        vByteList.Add(arrFile);
                    else
                        ExceptionFormating.SendMessage(vMessage);
                }
                else
                {
                    vMessage = vDocument.FileName + " File Not Found";
                }
            }
            return vByteList.SerializationWithoutZip();
        }

        /// <summary>
        /// Builds the path by concatenation, putting a backslash only between folder and file name,
        /// then normalizes it and requires it to start with the base directory. Example: base
        /// C:\app\, folder Docs and file a.pdf give C:\app\Docs\a.pdf, which is returned; folder
        /// ..\Other gives C:\Other\a.pdf, which yields null. The trailing separator added to root
        /// stops C:\app2\ from matching C:\app. Invalid path characters make GetFullPath throw,
        /// which also yields null.
        /// </summary>
        private static string ResolveDocumentPath(string basePath, string folder, string fileName)
        {
            try
            {
                var root = Path.GetFullPath(basePath);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    root += Path.DirectorySeparatorChar;
                var full = Path.GetFullPath(basePath + folder + "\\" + fileName);
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? full : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Sizes the buffer to the file length, copies the file through a MemoryStream in a read
        /// loop and returns the collected bytes; an empty file gives an empty array. Any exception
        /// returns null and puts its message in vMessage.
        /// </summary>
        public byte[] ConvertFileToByteArr(string path,out string vMessage)
        {
            try
            {
                vMessage = string.Empty;
                Stream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                byte[] buffer = new byte[fileStream.Length];
                using (MemoryStream ms = new MemoryStream())
                {
                    int read;
                    while ((read = fileStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, read);
                    }
                    buffer = ms.ToArray();
                    ms.Close();
                    fileStream.Close();

                    return buffer;
                }
            }
            catch (Exception ex)
            {
                vMessage = ex.Message;
                return null;          
            }
        }
    }
}
