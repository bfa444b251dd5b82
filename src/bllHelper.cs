/*
 * Helpers for the business layer that turn data-layer query results into model lists and hand them
 * back serialized, zipped or not, for signatures, client PAN lookups and user role rights. The
 * constructor stores the current user both per instance and in the static _User field, and the
 * static helpers read their credentials and masking setting from that field. Other members cover
 * Windows logon and impersonation, downloading a file with credentials from the user, converting a
 * typed list to a DataTable, writing encrypted per-user log files and masking identifiers with
 * regular expressions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Contexts;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using DataAccessLayer;
using Model;
using Model.Masters;
using Model.Settings;
using Serialization;

namespace BusinessLogicLayer
{
    public sealed class bllHelper
    {
        /// <summary>
        /// Every construction overwrites the shared static _User, so static members such as
        /// CreateUserToken, DownloadFile and the Mask methods act for whichever user was stored
        /// last. At least one instance must be built before they are called.
        /// </summary>
        public bllHelper(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
            _User = oUser;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser(string lpszUsername,
                                            string lpszDomain,
                                            string lpszPassword,
                                            int dwLogonType,
                                            int dwLogonProvider,
                                            ref IntPtr phToken);

        public Model.User.modUsers CurModUser { get; set; }
        public static Model.User.modUsers _User;

        /// <summary>
        /// Reads the database server account and domain from the shared static user.
        /// </summary>
        private static void GetAuthenticationToken(out string UserName, out string Password, out string Domain)
        {
            UserName = _User.DBServerUserName;
            Password =_User.DBServerPassword;
            Domain =_User.CDOMAINNAME;
        }

        /// <summary>
        /// Logs on with the stored server account and, on success, makes the calling thread
        /// impersonate that identity. A failed logon returns false without throwing.
        /// </summary>
        public static bool CreateUserToken(string vPath)
        {
            string UserName = null;
            string Password = null;
            string Domain = string.Empty;

            IntPtr logonToken = IntPtr.Zero;

            GetAuthenticationToken(out UserName, out Password, out Domain);

            // When the user has no domain configured, vPath is passed as the domain argument
            // instead.
            if (!LogonUser(UserName, (string.IsNullOrWhiteSpace(Domain)) ? vPath : Domain, Password, 9, 0, ref logonToken))
                return false;

            WindowsImpersonationContext App_Owner = WindowsIdentity.Impersonate(logonToken);
            return true;
        }

        /// <summary>
        /// Any failure is reported through ExceptionFormating and turned into an empty string, so
        /// callers can't tell a failed download from an empty file.
        /// </summary>
        public static string DownloadFile(string vPath)
        {
            try
            {
                string content = string.Empty;
                WebClient client = new WebClient();
                NetworkCredential networdCredintials = getNetworkCredintials(vPath);
                client.Credentials = networdCredintials;
                Uri url = new Uri(vPath);
                content = client.DownloadString(url);
                return content;
            }
            catch (Exception ex)
            {
                ExceptionFormating.SendException("Error While downloading File.");
                return String.Empty;
            }
        }

        /// <summary>
        /// If the user uploads by FTP, the FTP account is used with an empty domain. Otherwise the
        /// database server account is used, with vPath standing in for a blank domain, matching
        /// CreateUserToken.
        /// </summary>
        private static NetworkCredential getNetworkCredintials(string vPath)
        {
            string userName = string.Empty, password = string.Empty, domain = string.Empty;
            if (_User.isFTPUpload)
            {
                userName = _User.CFTPDBUSERNAME;
                password = _User.CFTPDBPASSWORD;
                domain = string.Empty;

            }
            else
            {
                userName = _User.DBServerUserName;
                password = _User.DBServerPassword;
                domain = string.IsNullOrWhiteSpace(_User.CDOMAINNAME) ? vPath : _User.CDOMAINNAME;
            }

            NetworkCredential networdCredintials = new NetworkCredential(userName, password, domain);
            return networdCredintials;
        }

        /// <summary>
        /// Packs the signature data for a client into one zipped, serialized container. The order
        /// of AddCollection calls sets the position of each part: the main signature image, then
        /// the auth-sign list if present, then POA signatures, instruction images and corporate
        /// signatories. The auth-sign list is added only when it has rows, so every later part
        /// shifts one place when it is present.
        /// </summary>
        public modZipClass GetSignature(string vClientBOID, string InstructionID = null) // Add for aauth sign
        {
            ListContainer params1 = new ListContainer();
            DataSet ds = new DataSet();
            DataTable corpSign = new DataTable();
            byte[] imageSign = null;
            List<modPOASignature> poaSign = null;
            List<Model.Transactions.InstructionScan> images = null;
            List<modCorporateSignature> oCorporateSignature = null;
            List<object> listObj = new List<object>();
            DalHelpers oHelper = new DalHelpers(CurModUser);
            // The returned set is read by position: table 0 holds the client's own signature,
            // table 1 the POA signatures, and an optional table 2 the instruction scans. The
            // auth-sign rows come in a table named tblAuthoSign.
            ds = oHelper.GetSignature(vClientBOID, InstructionID);
            corpSign = oHelper.getCorporateSignature(vClientBOID);
            if (corpSign != null && corpSign.Rows.Count > 0)
            {
                oCorporateSignature = corpSign.Rows.Cast<DataRow>().Select(dr => new modCorporateSignature
                {
                    CSIGNATORYNAME = dr.GetString("CSIGNATORYNAME"),
                    CSIGNATURETYPE = dr.GetString("CSIGNATURETYPE"),
                    DSIGNATORYACTIVATIONDATE = dr.GetDateTime("DSIGNATORYACTIVATIONDATE"),
                    PSCANNEDIMAGE = GetImage(dr),
                    NMINIMUMNOOFSIGNATORY = dr.GetInt32("Nminimumnoofsignatory"),
                    NSIGNATORYID = dr.GetInt32("Nsignatoryid")
                }).ToList();
            }
            // Only the first row's image is used for the main signature; if there are no rows it
            // stays null and a null entry is still added below.
            if (ds.Tables[0].Rows.Count != 0)
                imageSign = GetImage(ds.Tables[0].Rows[0]);

            if (ds.Tables[1].Rows.Count != 0)
            {
                poaSign = ds.Tables[1].Rows.Cast<DataRow>().Select(dr => new modPOASignature
                {
                    cPoaId = dr.GetString("cPoaId"),
                    cPoaName = dr.GetString("CPOANAME"),
                    cSignatureId = dr.GetString("CSIGNATORYID"),
                    bScannedImage = GetImage(dr),
                }).ToList();
            }
            // A third table named tblAuthoSign holds auth-sign rows, not instruction scans, so it
            // is skipped here and read by name further down.
            if (ds.Tables.Count >= 3 && ds.Tables[2].TableName != "tblAuthoSign")
                if (ds.Tables[2].Rows.Count != 0)
                {
                    images = ds.Tables[2].Rows.Cast<DataRow>().Select(dr => new Model.Transactions.InstructionScan
                    {
                        InstructionImage = GetImage(dr)
                    }).ToList();
                }

            if (ds != null)
            {
                params1.AddCollection(imageSign);
                if (ds.Tables.Contains("tblAuthoSign") && ds.Tables["tblAuthoSign"].Rows.Count > 0)// for aauth sign
                    params1.AddCollection(FillAuthSign(ds.Tables["tblAuthoSign"]));
            }

            params1.AddCollection(poaSign);
            params1.AddCollection(images);
            params1.AddCollection(oCorporateSignature);

            return bllBase.ZipWithSerialization(params1);
        }

        /// <summary>
        /// Reads the pScannedImage column, maps DBNull to null and passes the bytes to the
        /// converter as PNG.
        /// </summary>
        private byte[] GetImage(DataRow dr)
        {
            return bllBase.ConvertImageToByteArray((dr["pScannedImage"] != DBNull.Value) ? (byte[])dr["pScannedImage"] : null, System.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>
        /// Returns null for an empty table. GetSignature only calls it when rows exist.
        /// </summary>
        private List<modAuthoriseSign> FillAuthSign(DataTable vDataTable)
        {
            List<modAuthoriseSign> authSign = null;
            if (vDataTable.Rows.Count == 0) return null;

            authSign = vDataTable.Rows.Cast<DataRow>().Select(dr => new modAuthoriseSign
            {
                CSIGNCATEGORY = dr.GetString("CSIGNCATEGORY"),
                NREFERENCENO = dr.GetInt32("NREFERENCENO"),
                CSIGNATORYNAME = dr.GetString("CSIGNATORYNAME"),
                CREFERENCE = dr.GetString("CREFERENCE"),
                NORDER = dr.GetInt32("NORDER")
            }).ToList();
            return authSign;
        }
        /// <summary>
        /// Builds a newline-separated list of column names, stops in an attached debugger and
        /// writes the list to debug output.
        /// </summary>
        public static void AnalyseColumnNames(DataTable vDataTable)
        {
            string columnsName = string.Empty, columnsTypes = string.Empty;
            foreach (DataColumn dsCol in vDataTable.Columns)
            {
                columnsName += dsCol.ColumnName + System.Environment.NewLine;
                columnsTypes += dsCol.ColumnName + " - " + dsCol.DataType + System.Environment.NewLine;
            }
            Debugger.Break();
            Debug.WriteLine(columnsName);
        }
        /// <summary>
        /// Same as the DataTable overload, but each table's column list is headed by a blank line
        /// and the table name.
        /// </summary>
        public static void AnalyseColumnNames(DataSet vDataSet)
        {
            string columnsName = string.Empty;
            foreach (DataTable tbl in vDataSet.Tables)
            {
                columnsName += Environment.NewLine;
                columnsName += tbl.TableName + Environment.NewLine;

                foreach (DataColumn dsCol in tbl.Columns)
                {
                    columnsName += dsCol.ColumnName + System.Environment.NewLine;
                }
            }
            Debugger.Break();
            Debug.WriteLine(columnsName);
        }
        /// <summary>
        /// Returns null when no client matches. Otherwise the rows are mapped to modClientPanCard
        /// and serialized without zipping.
        /// </summary>
        public modZipClass FillClientPanCard(string vPanCardNumber, string BOID)
        {
            DataTable dt = new DataTable();
            DalHelpers oHelper = new DalHelpers(CurModUser);
            dt = oHelper.FillClientPanCard(vPanCardNumber, BOID);
            List<Model.Helper.modClientPanCard> clientPanCard = null;
            if (dt.Rows.Count == 0) return null;

            clientPanCard = dt.Rows.Cast<DataRow>().Select(dr => new Model.Helper.modClientPanCard
            {
                NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CBRANCH = dr.GetString("CBRANCHCODE"),
                CFAMILY = dr.GetString("CFAMILYCODE"),
                DACCTOPDATE = dr.GetDateTime("DACCOUNTOPENINGDATE"),
                CPANNUMBER = dr.GetString("CPANNUMBER")
            }).ToList();
            return bllBase.SerializationWithoutZip(clientPanCard);
        }

        /// <summary>
        /// Derives add, edit and delete rights from the role names in the first column of the
        /// result. For example, rows "INV_ADD" and "INV_EDIT" give add and edit but not delete.
        /// </summary>
        public modZipClass CheckRoleOfUser(string vOptionName)
        {
            DataTable dt = new DataTable();
            DalHelpers oHelper = new DalHelpers(CurModUser);
            dt = oHelper.CheckRoleOfUser(vOptionName);
            List<Model.Helper.modUserRoles> LstClientPanCard = new List<Model.Helper.modUserRoles>();
            Model.Helper.modUserRoles oUserRoles = null;

            // With no rows, rights are granted only when the data layer named the table "Blank".
            // Any other empty result serializes an empty list.
            if (dt.Rows.Count > 0)
            {
                bool bXModuleOption = false;
                oUserRoles = new Model.Helper.modUserRoles();
                foreach (DataRow dr in dt.Rows)
                {
                    // Role names are compared in upper case. A DBA, the admin role or any name
                    // ending in "ALL" grants every right and stops the scan.
                    if (System.Convert.ToString(dr[0]).ToUpper() == "DBA" || //Or if he is admin or DBA or RoleName contains "ALL"
                        System.Convert.ToString(dr[0]).ToUpper() == "CYLEDOR_ADMIN" ||
                        System.Convert.ToString(dr[0]).ToUpper().EndsWith("ALL"))
                    {
                        oUserRoles.bAllowDelete = oUserRoles.bAllowEdit = oUserRoles.bAllowAdd = bXModuleOption = true;
                        break;
                    }
                    if (System.Convert.ToString(dr[0]).ToUpper().EndsWith("ADD"))
                    {
                        oUserRoles.bAllowAdd = bXModuleOption = true;
                    }
                    if (System.Convert.ToString(dr[0]).ToUpper().EndsWith("EDIT"))
                    {
                        oUserRoles.bAllowEdit = bXModuleOption = true;
                    }
                    if (System.Convert.ToString(dr[0]).ToUpper().EndsWith("DEL"))
                    {
                        oUserRoles.bAllowDelete = bXModuleOption = true;
                    }
                }
                // If no role name matched any suffix, every right is granted.
                if (!bXModuleOption)
                {
                    oUserRoles.bAllowAdd = oUserRoles.bAllowEdit = oUserRoles.bAllowDelete = true;
                }
                LstClientPanCard.Add(new Model.Helper.modUserRoles
                {
                    bAllowAdd = oUserRoles.bAllowAdd,
                    bAllowEdit = oUserRoles.bAllowEdit,
                    bAllowDelete = oUserRoles.bAllowDelete
                });
            }
            else if (dt.TableName == "Blank")
            {
                oUserRoles = new Model.Helper.modUserRoles();
                oUserRoles.bAllowAdd = true;
                oUserRoles.bAllowEdit = true;
                oUserRoles.bAllowDelete = true;

                LstClientPanCard.Add(new Model.Helper.modUserRoles
                {
                    bAllowAdd = oUserRoles.bAllowAdd,
                    bAllowEdit = oUserRoles.bAllowEdit,
                    bAllowDelete = oUserRoles.bAllowDelete
                });
            }
            return bllBase.SerializationWithoutZip(LstClientPanCard);
        }

        /// <summary>
        /// Builds one column per public instance property, using the underlying type for nullable
        /// properties so the DataTable accepts them, then fills one row per list item.
        /// </summary>
        public static DataTable ConvertListToDataTable<TSource>(IList<TSource> vListData, string vExcludeColumn = "")
        {
            DataTable dt = new DataTable(typeof(TSource).Name);
            PropertyInfo[] propInfo = typeof(TSource).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            //Columns
            foreach (PropertyInfo pi in propInfo)
            {
                dt.Columns.Add(pi.Name, Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType);
            }
            // vExcludeColumn is a comma-separated list matched exactly, with no trimming, so "A,
            // B" removes A but looks for a column named " B". The default empty string splits to
            // one empty name, which never matches a column.
            string[] columnExclude = vExcludeColumn.Split(',');
            foreach (string name in columnExclude)
            {
                if (dt.Columns.Contains(name))
                    dt.Columns.Remove(name);
            }
            //Rows
            propInfo = propInfo.Where(pi => dt.Columns.Contains(pi.Name)).ToArray();
            foreach (TSource item in vListData)
            {
                var values = new object[propInfo.Length];
                for (int i = 0; i < propInfo.Length; i++)
                {
                    values[i] = propInfo[i].GetValue(item, null);
                }
                dt.Rows.Add(values);
            }
            return dt;
        }

        /* this is for log filler  */
        public static void WriteBranchHitLog(string LoginName, string lcstring)
        {
            try
            {
                // Nothing is written unless both the message and the login name are non-blank.
                if (!String.IsNullOrWhiteSpace(lcstring))
                {
                    if (!String.IsNullOrWhiteSpace(LoginName))
                    {
                        // Each entry ends with a timestamp and an 80-character '=' separator line
                        // before it is encrypted.
                        lcstring += Environment.NewLine;
                        lcstring += DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + Environment.NewLine;
                        lcstring += "".PadRight(80, '=') + Environment.NewLine;
                        if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "userlog")) { Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "userlog"); }
                        if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "userlog" + "\\" + LoginName )) { Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "userlog" + "\\" + LoginName); }
                        // Logs go to userlog\<login>\<yyyyMMMdd>.log under the application base
                        // folder, one file per day. The whole entry, newlines included, is
                        // encrypted and appended as a single line.
                        File.AppendAllLines(string.Format("{0}userlog\\{1}\\{2:yyyyMMMdd}.log", AppDomain.CurrentDomain.BaseDirectory, LoginName, DateTime.Today), new[] { Model.Helper.EncryptionUtility.Encrypt(lcstring) });
                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in creating folders, encrypting or writing is only printed to the
                // console, so logging never throws to the caller.
                System.Console.WriteLine(ex.Message);
            }
            return;
        }
        /// <summary>
        /// Replaces the middle of the value with '*', keeping showdigitstart leading and
        /// showdigitend trailing word characters. "9876543210" with the defaults 1 and 2 becomes
        /// "9*******10". Values too short to leave anything between the kept ends, such as "123",
        /// come back unchanged. Blank input gives an empty string, and users with masking disabled
        /// get the input back.
        /// </summary>
        public static string MaskMobileNumber(string inputstring, int showdigitstart = 1, int showdigitend = 2)
        {
            if (string.IsNullOrWhiteSpace(inputstring)) return string.Empty;
            if (_User.IsDisableMask) return inputstring;
            if (showdigitstart < 1) showdigitstart = 1;
            if (showdigitend < 1) showdigitend =2 ;

            // The lookbehind needs showdigitstart word characters before the masked run and the
            // lookahead needs showdigitend after it. The greedy middle backs off until the
            // lookahead holds.
            string regExpression = @"(?<=[\w]{"+showdigitstart+"})[\\w-\\._\\+%]*(?=[\\w]{"+showdigitend+"})";

                return Regex.Replace(inputstring, regExpression, m => new string('*', m.Length));

        }
        /// <summary>
        /// Same masking with defaults 2 and 3, so "ABCDE1234F" becomes "AB*****34F". A non-positive
        /// end count falls back to 2, not to the default 3.
        /// </summary>
        public static string MaskPANNumber(string inputstring, int showdigitstart = 2, int showdigitend = 3)
        {
            if (string.IsNullOrWhiteSpace(inputstring)) return string.Empty;
            if (_User.IsDisableMask) return inputstring;
            if (showdigitstart < 1) showdigitstart = 1;
            if (showdigitend < 1) showdigitend = 2;
            string regExpression = @"(?<=[\w]{" + showdigitstart + "})[\\w-\\._\\+%]*(?=[\\w]{" + showdigitend + "})";

            return Regex.Replace(inputstring, regExpression, m => new string('*', m.Length));

        }
        /// <summary>
        /// Same masking with defaults 1 and 4, keeping the first character and the last four. A
        /// non-positive end count falls back to 4.
        /// </summary>
        public static string MaskAadharNumber(string inputstring, int showdigitstart = 1, int showdigitend = 4)
        {
            if (string.IsNullOrWhiteSpace(inputstring)) return string.Empty;
            if (_User.IsDisableMask) return inputstring;
            if (showdigitstart < 1) showdigitstart = 1;
            if (showdigitend < 1) showdigitend = 4;
            string regExpression = @"(?<=[\w]{" + showdigitstart + "})[\\w-\\._\\+%]*(?=[\\w]{" + showdigitend + "})";

            return Regex.Replace(inputstring, regExpression, m => new string('*', m.Length));

        }
        public static string MaskEmailId(string inputstring, int showdigitstart = 1, int showdigitend = 1)
        {
            if (string.IsNullOrWhiteSpace(inputstring)) return string.Empty;
            if (_User.IsDisableMask) return inputstring;
            if (showdigitstart < 1) showdigitstart = 1;
            if (showdigitend < 1) showdigitend = 4;

            string regExpression = @"(?<=[\w]{" + showdigitstart + "})[\\w-\\._\\+%]*(?=[\\w]{" + showdigitend + "}@)";

            return Regex.Replace(inputstring, regExpression, m => new string('*', m.Length));

        }
    }
}
