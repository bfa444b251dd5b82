/*
 * Appends plain-text log entries to daily files in an "Error" folder under the application's base
 * directory, returning true or false instead of throwing. WriteErrorLog records an exception's
 * source, method, message and stack trace with the user name. WriteContent records a free comment.
 * Both build the entry in the shared static buffer, ask getLogFilePath for today's file, append
 * the text and then start a fresh buffer. getLogFilePath makes sure the folder exists, and
 * getLogFileName picks the file from its two flags and creates it empty if it is missing.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace CYLEDOR.BLL
{
    public class NSDLException
    {
        /// <summary>
        /// Entry buffer shared by every call in the process; each writer fills it, appends its text
        /// to the file, then replaces it with a new builder so the next entry starts empty.
        /// </summary>
        static StringBuilder _ErrorContent = new StringBuilder();

        /// <summary>
        /// The exception must carry Source, TargetSite and StackTrace, as a thrown exception does;
        /// if any is null, the dereference throws inside the try and the method returns false
        /// without writing.
        /// </summary>
        public static bool WriteErrorLog(Exception objException, string UserName)
        {
            string LogFilePath = default(string);
            bool RetValue = false;
            string ErrorString = string.Empty;

            try
            {
                // Both flags false selects the plain date-named file, e.g. "Error\" followed by
                // the dd-MMM-yyyy date and ".txt", kept apart from the Message and EmailLog files.
                LogFilePath = getLogFilePath(false, false);

                _ErrorContent.AppendLine(String.Format("Source        : {0}", objException.Source.Trim()));
                _ErrorContent.AppendLine(String.Format("Source Name   : {0}", objException.TargetSite.DeclaringType.FullName.Trim()));
                _ErrorContent.AppendLine(String.Format("Method        : {0}", objException.TargetSite.Name));
                _ErrorContent.AppendLine(String.Format("Date          : {0}", System.DateTime.Now.ToShortDateString()));
                _ErrorContent.AppendLine(String.Format("Time          : {0}", System.DateTime.Now.ToLongTimeString()));
                _ErrorContent.AppendLine(String.Format("Username      : {0}", UserName));
                _ErrorContent.AppendLine(String.Format("Error         : {0}", objException.Message));
                _ErrorContent.AppendLine(String.Format("Stack Trace   : {0}", objException.StackTrace.Trim()));
                _ErrorContent.AppendLine("^^-------------------------------------------------------------------^^");

                File.AppendAllText(LogFilePath, _ErrorContent.ToString());

                RetValue = true;
                _ErrorContent = new StringBuilder();
            }
            catch (Exception ex)
            {
                RetValue = false;
            }
            return RetValue;
        }

        /// <summary>
        /// WriteContent is always passed as true here, so the entry goes to the "Message" file
        /// unless WriteEmailLog is set, which wins and selects the "EmailLog" file.
        /// </summary>
        public static bool WriteContent(string Comment, string username = "", bool WriteEmailLog = false)
        {
            string LogFilePath = default(string);
            bool RetValue = false;
            string ErrorString = string.Empty;

            try
            {
                LogFilePath = getLogFilePath(WriteEmailLog, true);
                _ErrorContent.AppendLine(String.Format("Date          : {0}", System.DateTime.Now.ToShortDateString()));
                _ErrorContent.AppendLine(String.Format("Time          : {0}", System.DateTime.Now.ToLongTimeString()));
                _ErrorContent.AppendLine(String.Format("Commment      : {0}", Comment));
                _ErrorContent.AppendLine(String.Format("Username      : {0}", username));
                _ErrorContent.AppendLine("^^-------------------------------------------------------------------^^");

                System.IO.File.AppendAllText(LogFilePath, _ErrorContent.ToString());
                RetValue = true;
                _ErrorContent = new StringBuilder();
            }
            catch (Exception ex)
            {
                RetValue = false;
            }
            return RetValue;
        }

        public static bool SendMail(Exception objException, string UserName)
        {
            return true;
        }

        public static string getLogFilePath(bool WriteEmailLog = false, bool WriteContent = false)
        {
            //Log file path.
            String AssemblyPath = String.Empty;
            // The trailing separator matters because getLogFileName joins the file name straight
            // onto this string without adding one.
            string Path = AppDomain.CurrentDomain.BaseDirectory + "Error\\";

            //Checking the exist of Directory.
            if (System.IO.Directory.Exists(Path))
            {
                return getLogFileName(Path, WriteEmailLog, WriteContent);
            }
            else
            {
                //Creating directory.
                System.IO.Directory.CreateDirectory(Path);
                return getLogFileName(Path, WriteEmailLog, WriteContent);
            }
        }

        private static string getLogFileName(string DirectoryPath, bool WriteEmailLog = false, bool WriteContent = false)
        {
            try
            {
                string FileName = string.Empty;
                // The flags are checked in order, so WriteEmailLog overrides WriteContent; the
                // date part uses the dd-MMM-yyyy format, so each day gets a new file.
                if (WriteEmailLog)
                    FileName = String.Format(@"{0}EmailLog{1:dd-MMM-yyyy}.txt", DirectoryPath, DateTime.Now);
                else if (WriteContent)
                    FileName = String.Format(@"{0}Message{1:dd-MMM-yyyy}.txt", DirectoryPath, DateTime.Now);
                else
                    FileName = String.Format(@"{0}{1:dd-MMM-yyyy}.txt", DirectoryPath, DateTime.Now);

                //Checking file exist.
                if (!System.IO.File.Exists(FileName))
                {
                    //If File doesn't exist, create new.
                    System.IO.FileStream objFileStream = new
                                System.IO.FileStream(FileName, System.IO.FileMode.
                                OpenOrCreate, System.IO.FileAccess.ReadWrite);
                    // The stream only creates the empty file and is closed at once, so no handle
                    // stays open while the caller appends to the returned path.
                    objFileStream.Close();
                }
                return FileName;
            }
            catch (Exception nsdlex)
            {
                throw nsdlex;
            }
        }
    }
}
