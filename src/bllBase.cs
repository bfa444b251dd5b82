/*
 * Shared business-layer helpers: converters that turn database column values, including null and
 * DBNull, into strings, numbers, dates, flags and bytes; path builders under the application base
 * directory; and routines that package report results. ZipWithSerialization and ZipListContainer
 * branch on CYLEDOR.Global.IsBranch: "N" returns the object inside a modZipClass, and any other
 * value serializes it, writes the zipped bytes to a uniquely named .txt file in Downloads, and
 * then zips that file with ServerZip.ZipFile. getFileName, getDownloadPath and the CreateNew write
 * must agree on the name for the zip step to find the file.
 */
using Microsoft.CSharp;
using Model;
using Model.Settings;
using Model.User;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel.DataAnnotations;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.MsmqIntegration;
namespace BusinessLogicLayer
{
    public class bllBase
    {
        #region getDirectories

        /// <summary>
        /// This is Win32 LogonUser from advapi32. It returns true on success and passes back a
        /// logon token through Token; SetLastError lets Marshal.GetLastWin32Error read the failure
        /// code.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser(string Username, string Domain, string Password, int LogonType, int LogonProvider, ref IntPtr Token);

        #endregion getDirectories


        

        public static string StringWithoutTrim(object ColumnValue)
        {
            // Null and DBNull both give an empty string, and other values keep their spaces, so "
            // ab " stays "  ab ".
            return Convert.ToString(ColumnValue) != string.Empty && ColumnValue != DBNull.Value ? Convert.ToString(ColumnValue) : string.Empty;
        }
        public static string String(object ColumnValue)
        {
            // This is the trimmed form: "  ab " gives "ab", and blank, null or DBNull give an
            // empty string.
            return Convert.ToString(ColumnValue).Trim() != string.Empty && ColumnValue != DBNull.Value ? Convert.ToString(ColumnValue).Trim() : string.Empty;
        }

        public static Int32 Int32(object ColumnValue)
        {
            // Blank, null or DBNull give 0; otherwise Convert.ToInt32 throws on non-numeric text
            // or on values outside Int32 range.
            return Convert.ToString(ColumnValue).Trim() != string.Empty && ColumnValue != DBNull.Value ? Convert.ToInt32(ColumnValue) : 0;
        }

        public static Int64 Int64(object ColumnValue)
        {
            return Convert.ToString(ColumnValue).Trim() != string.Empty && ColumnValue != DBNull.Value ? Convert.ToInt64(ColumnValue) : 0;
        }

        public static byte[] Byte(object ColumnValue)
        {
            // A non-blank value must already be a byte[], or the cast throws InvalidCastException.
            // Blank, null or DBNull give null.
            return Convert.ToString(ColumnValue).Trim() != string.Empty && ColumnValue != DBNull.Value ? (byte[])ColumnValue : null;
        }

        public static double Double(object ColumnValue)
        {
            return Convert.ToString(ColumnValue).Trim() != string.Empty && ColumnValue != DBNull.Value ? Convert.ToDouble(ColumnValue) : 0;
        }

        public static decimal Decimal(object ColumnValue)
        {
            return Convert.ToString(ColumnValue).Trim() != string.Empty && ColumnValue != DBNull.Value ? Convert.ToDecimal(ColumnValue) : 0;
        }

        /// <summary>
        /// Rounds to point decimal places, for point 2 to 6, by formatting and parsing back:
        /// 3.14159 with point 2 becomes "3.14" and then 3.14. Any other point gives 0, as do blank,
        /// null or DBNull. The pattern rounds only formattable values such as double or decimal; a
        /// string column is parsed as it stands.
        /// </summary>
        public static Double DoubleNullable(object ColumnValue, int point)
        {
            if (point == 2)
            {
                return Convert.ToString(ColumnValue).Trim() != string.Empty && ColumnValue != DBNull.Value ? Convert.ToDouble(string.Format("{0:0.00}", ColumnValue)) : 0;
            }
            else if (point == 3)
            {
                string strColumn3 = Convert.ToString(ColumnValue).Trim() != string.Empty && ColumnValue != DBNull.Value ? string.Format("{0:0.000}", ColumnValue) : string.Empty;
                return string.IsNullOrWhiteSpace(strColumn3) ? 0 : Convert.ToDouble(strColumn3);
            }
            else if (point == 4)
            {
                string strColumn4 = Convert.ToString(ColumnValue).Trim() != string.Empty && ColumnValue != DBNull.Value ? string.Format("{0:0.0000}", ColumnValue) : string.Empty;
                return string.IsNullOrWhiteSpace(strColumn4) ? 0 : Convert.ToDouble(strColumn4);
            }
            else if (point == 5)
            {
                string strColumn5 = Convert.ToString(ColumnValue).Trim() != string.Empty && ColumnValue != DBNull.Value ? string.Format("{0:0.00000}", ColumnValue) : string.Empty;
                return string.IsNullOrWhiteSpace(strColumn5) ? 0 : Convert.ToDouble(strColumn5);
            }
            else if (point == 6)
            {
                string strColumn6 = Convert.ToString(ColumnValue).Trim() != string.Empty && ColumnValue != DBNull.Value ? string.Format("{0:0.000000}", ColumnValue) : string.Empty;
                return string.IsNullOrWhiteSpace(strColumn6) ? 0 : Convert.ToDouble(strColumn6);
            }
            else return 0;
        }

        public static string IndianDate(object ColumnValue)
        {
            // Produces the "dd/MM/yyyy" form, with the slash replaced by the current culture's
            // date separator; values that are not formattable, such as strings, pass through
            // unchanged.
            return Convert.ToString(ColumnValue).Trim() != string.Empty && ColumnValue != DBNull.Value ? Convert.ToString(string.Format("{0:dd/MM/yyyy}", ColumnValue)).Trim() : string.Empty;
        }

        /// <summary>
        /// DBNull, null and blank values all give default(DateTime). Other values are parsed with
        /// the en-IN format, which puts the day before the month. If that fails, Convert.ToDateTime
        /// reads the value, which is then formatted as "dd/MM/yyyy" and parsed again with the
        /// current culture, dropping the time of day.
        /// </summary>
        public static DateTime DateTime(object vColumnname)
        {
            if (!DBNull.Value.Equals(vColumnname))
            {
                if (System.DateTime.TryParse(Convert.ToString(vColumnname), new CultureInfo("en-IN").DateTimeFormat, DateTimeStyles.AssumeLocal, out DateTime vDaTe))
                {
                    return vDaTe;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(Convert.ToString(vColumnname))) return new DateTime();
                    DateTime vDate = Convert.ToDateTime(string.Format("{0:dd/MM/yyyy}", Convert.ToDateTime(vColumnname)));
                    return Convert.ToDateTime(string.Format("{0:dd/MM/yyyy}", Convert.ToDateTime(vColumnname)));
                }
            }
            else
            {
                return new DateTime();
            }
        }

        public static bool Boolean(object ColumnValue)
        {
            // Returns true for every value except "Y" and DBNull: "Y" gives false, while "N", null
            // or blank give true.
            return Convert.ToString(ColumnValue) != "Y" && ColumnValue != DBNull.Value ? true : false;
        }

        /// <summary>
        /// Decodes the bytes as an image with System.Drawing and re-encodes them in formatOfImage,
        /// for example giving JPEG bytes when ImageFormat.Jpeg is passed. Null or empty input gives
        /// null.
        /// </summary>
        public static byte[] ConvertImageToByteArray(byte[] oImageByte, System.Drawing.Imaging.ImageFormat formatOfImage)
        {
            if (oImageByte != null && oImageByte.Length > 0)
            {
                byte[] oImageInByte = null;

                try
                {
                    using (MemoryStream stream = new MemoryStream(oImageByte, 0, oImageByte.Length))
                    {
                        Image image = System.Drawing.Image.FromStream(stream);
                        using (System.IO.MemoryStream mss = new System.IO.MemoryStream())
                        {
                            image.Save(mss, formatOfImage);
                            oImageInByte = mss.ToArray();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Decode or encode failures go to SendException with the full exception text;
                    // oImageInByte is still null at this point.
                    ExceptionFormating.SendException(ex.ToString());
                }
                return oImageInByte;
            }
            return null;
        }

        public static string getFileName()
        {
            // The name is a new GUID followed by the UTC time of day with colons and dots removed;
            // a time of 13:45:12.1234567 adds "1345121234567". WriteAllBytesInNewFile refuses
            // existing files, so each name must be fresh.
            return string.Format("{0}{1}", Guid.NewGuid(),
                                           Convert.ToString(System.DateTime.UtcNow.TimeOfDay)
                                               .Replace(":", "")
                                               .Replace(".", ""));
        }

        public static string getDownloadPath()
        {
            // Only builds the folder path with a trailing backslash; unlike the overloads, it does
            // not create the folder.
            return string.Format("{0}Downloads\\",
                                 AppDomain.CurrentDomain.BaseDirectory);
        }

        public static string getDownloadPath(string FileName)
        {
            string path = string.Format("{0}Downloads",
                                 AppDomain.CurrentDomain.BaseDirectory);
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            // Creates Downloads if it is missing and appends ".txt", the extension
            // ZipWithSerialization later passes to ServerZip.ZipFile.
            return string.Format("{0}Downloads\\{1}.txt",
                                 AppDomain.CurrentDomain.BaseDirectory, FileName);
        }

        public static string getLogoPath(string FileName)
        {
            string path = string.Format("{0}Logo",
                                 AppDomain.CurrentDomain.BaseDirectory);
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            // Follows the same pattern under a Logo folder with a ".jpg" extension.
            return string.Format("{0}Logo\\{1}.jpg",
                                 AppDomain.CurrentDomain.BaseDirectory, FileName);
        }

        public static string getDownloadPath(string FileName, string Extension)
        {
            string path = string.Format("{0}Downloads",
                                                 AppDomain.CurrentDomain.BaseDirectory);
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            // The extension is added after a dot, so pass it without one: "csv" gives "name.csv",
            // but ".csv" would give "name..csv".
            return string.Format("{0}Downloads\\{1}.{2}",
                                 AppDomain.CurrentDomain.BaseDirectory, FileName, Extension);
        }

        public static modZipClass ZipContent(string FileName, string FileExtension, string FilePath)
        {
            modZipClass vmodzipclass = new modZipClass();
            return vmodzipclass = ServerZip.ZipFile(FileName, FileExtension, FilePath);
        }


        public static void WriteAllBytesInNewFile(string path, byte[] bytes)
        {
            // FileMode.CreateNew throws IOException if the file already exists.
            using (FileStream stream = new FileStream(path, FileMode.CreateNew))
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        #region Zip Serialied String

        public static modZipClass ZipWithSerialization(object Content)
        {
            // Only the exact value "N" returns the object as Data; null or any other value takes
            // the file-and-zip path.
            if (CYLEDOR.Global.IsBranch == "N")
            {
                return new modZipClass { Data = Content };
            }
            else
            {
                byte[] FileBytes = Serialization.Server.Serialize(Content).ZipFileBytes;
                string FileName = bllBase.getFileName();
                // The zipped serialized bytes must be on disk before ServerZip.ZipFile is called
                // with the same name and folder.
                WriteAllBytesInNewFile(bllBase.getDownloadPath(FileName), FileBytes);
                modZipClass vmodzipclass = new modZipClass();
                return vmodzipclass = ServerZip.ZipFile(FileName, ".txt", bllBase.getDownloadPath());
            }
        }

        #endregion

        #region Zip ListContainer

        public static modZipClass ZipListContainer(ListContainer vTarget)
        {
            try
            {
                if (CYLEDOR.Global.IsBranch == "N")
                {
                    return new modZipClass { Data = vTarget };
                }
                else
                {
                    // On the file path the container's Indexer is added to the container before
                    // serialization; the "N" path returns the container without that step.
                    vTarget.Add(vTarget.Indexer);
                    byte[] FileBytes = Serialization.Server.Serialize(vTarget).ZipFileBytes;
                    string FileName = bllBase.getFileName();
                    WriteAllBytesInNewFile(bllBase.getDownloadPath(FileName), FileBytes);
                    modZipClass vmodzipclass = new modZipClass();
                    return vmodzipclass = ServerZip.ZipFile(FileName, ".txt", bllBase.getDownloadPath());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Wcf Serialize

        public static modZipClass SerializationWithoutZip(object Content)
        {
            // Returns the modZipClass from Serialization.Server.Serialize whatever the IsBranch
            // value is.
            return Serialization.Server.Serialize(Content);
        }

        #endregion


    }

    
}
