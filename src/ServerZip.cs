/*
 * Compresses one file into a zip archive in the same folder. It loads the Chilkat assembly from
 * the application's DLLS folder at run time and calls its members by reflection. The member calls
 * must run in order: unlock, set TempDir, NewZip, append the file, and write and close. Their
 * return values are not inspected, so the result depends only on whether the .zip exists
 * afterwards. If it does, the bytes are read into a modZipClass; otherwise null is returned.
 */
using System;
using Model;
using System.Reflection;
using System.IO;
using MODEL_SETTINGS = Model.Settings;

namespace BusinessLogicLayer
{
    public class ServerZip
    {
        public static MODEL_SETTINGS.modZipClass ZipFile(string lcFileName, string Extension, string FilePath)
        {
            string lcFullPath = "";
            // The library is found relative to the application's base directory, so the DLLS
            // folder must sit beside the running application.
            string lcDependencyPath = (AppDomain.CurrentDomain.BaseDirectory + ("DLLS\\ChilkatDotNet4.Dll"));
            Assembly lcZipAssembly = Assembly.LoadFile(lcDependencyPath);
            System.Type lcType = null;
            object lcObjChilkat = null;
            lcObjChilkat =
                lcZipAssembly.CreateInstance("Chilkat.Zip");
            lcType = lcObjChilkat.GetType();


            // The component is unlocked before any other archive member is called.
            MethodInfo lcmethInfo = lcType.GetMethod("UnlockComponent");

            object lcResult = lcmethInfo.Invoke(lcObjChilkat, new object[] { "YOUR_CHILKAT_UNLOCK_CODE" });


            string lcMessage = string.Empty;

            // TempDir is set to FilePath, converted to whatever type the property declares.
            lcType.GetProperty("TempDir").SetValue
                    (lcObjChilkat, Convert.ChangeType(FilePath, lcType.GetProperty("TempDir").PropertyType), null);

            // Paths are plain concatenations, so FilePath must end with a separator. For example,
            // FilePath "D:\\work\\", lcFileName "report" and Extension ".txt" give the source
            // "D:\\work\\report.txt" and the archive "D:\\work\\report.zip".
            lcFullPath = FilePath + lcFileName;


            lcmethInfo = lcType.GetMethod("NewZip");


            lcResult = lcmethInfo.Invoke(lcObjChilkat, new object[] { lcFullPath + ".zip" });


            lcmethInfo = lcType.GetMethod("AppendOneFileOrDir", new Type[] { typeof(string), typeof(bool) });


            lcResult = lcmethInfo.Invoke(lcObjChilkat, new object[] { lcFullPath + Extension, false });


            lcmethInfo = lcType.GetMethod("WriteZipAndClose");


            lcResult = lcmethInfo.Invoke(lcObjChilkat, new object[] { });



            lcZipAssembly = null;
            lcObjChilkat = null;
            lcType = null;
            lcmethInfo = null;


            MODEL_SETTINGS.modZipClass oModZipClass = null;
            // If no archive was written, null is returned instead of a modZipClass.
            if (System.IO.File.Exists(lcFullPath + ".zip"))
            {
                using (FileStream fileStream = new FileStream(string.Format("{0}{1}.zip", FilePath, lcFileName), FileMode.Open, FileAccess.Read))
                using (BinaryReader binaryReader = new BinaryReader(fileStream))
                {
                    // The length is converted with Convert.ToInt32, so an archive longer than
                    // Int32.MaxValue bytes throws an OverflowException.
                    byte[] bytes = binaryReader.ReadBytes(Convert.ToInt32(fileStream.Length));
                    // ZipFileName holds the original file name with its extension, not the .zip
                    // name; IsCompressed marks the bytes as an archive.
                    oModZipClass = new MODEL_SETTINGS.modZipClass() { ZipFileName = lcFileName + Extension, ZipFileBytes = bytes, ZipFilePath = FilePath, IsCompressed = true };
                }
            }
            return oModZipClass;

        }

    }
}
