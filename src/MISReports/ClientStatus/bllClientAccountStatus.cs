/*
 * Produces client account status lists in one of two ways: from a file prepared by the data layer,
 * or from a direct "zoom" query. getClientAccountStatus first calls getClientAccountStatusFiles,
 * which asks dalClientAccountStatus to create the files and then builds a name from cFileName plus
 * an extension chosen by holder. getListFromFile then reads that name under the user's
 * COUTPUTFOLDERPATH and parses comma-separated lines. getClientAccountStatusZoom instead maps a
 * DataTable through getClientAccountStatusSC. Both paths wrap their list in a ListContainer and
 * zip it with bllBase.ZipWithSerialization.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Model;
using DataAccessLayer.MISReports.ClientStatus;
using Serialization;
using Model.MISReports.ClientStatus;
using Model.User;
using Model.Settings;
using System.IO;

namespace BusinessLogicLayer.MISReports.ClientStatus
{
    /// <summary>
    /// Summary description for bllClientAccountStatus
    /// </summary>
    public sealed class bllClientAccountStatus
    {
        #region Copy this region to all BLL
        /// <summary>
        /// The user whose output folder, data access and branch logging every method here depends
        /// on.
        /// </summary>
        private modUsers curModUser;
        #region *Properties

        public modUsers CurModUser
        {
            get { return curModUser; }
            set { curModUser = value; }
        }
        #endregion
        #region Constructor
        public bllClientAccountStatus(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion
        #endregion

        #region *Methods

        /// <summary>
        /// The data-layer call returns an error string. When ExceptionFormating.HasError flags it,
        /// the text goes to SendException and an empty file name is returned.
        /// </summary>
        public string getClientAccountStatusFiles(modClientAccountStatus vClientAccountStatus)
        {
            string Error = new dalClientAccountStatus(CurModUser).getClientAccountStatusFiles(vClientAccountStatus);
            if (ExceptionFormating.HasError(Error))
            {
                ExceptionFormating.SendException(Error);
                return string.Empty;
            }
            string cFileName = string.Empty;

            // The holder text must match exactly. For example, cFileName "ABC" with "Second
            // Holder" gives "ABC.ld2". Any other holder value, including null, leaves the name
            // empty.
            if (vClientAccountStatus.cHolder == "First Holder")
                cFileName += vClientAccountStatus.cFileName + ".ld1";
            else if (vClientAccountStatus.cHolder == "Second Holder")
                cFileName += vClientAccountStatus.cFileName + ".ld2";
            else if (vClientAccountStatus.cHolder == "Third Holder")
                cFileName += vClientAccountStatus.cFileName + ".ld3";
            return cFileName;
        }

        public modZipClass getClientAccountStatus(modClientAccountStatus vClientAccountStatus)
        {
            ListContainer oListContainer = new ListContainer();
            // An empty name from the previous step fails IsRelativeToOutputFolder inside
            // getListFromFile, which then throws ArgumentException.
            string cFileName = getClientAccountStatusFiles(vClientAccountStatus);
            // The parsed list is added as a single collection, wrapped in a one-element object
            // array.
            oListContainer.AddCollection(new object[] { getListFromFile(cFileName) });
            return bllBase.ZipWithSerialization(oListContainer);
        }

        public modZipClass getClientAccountStatusZoom(modClientAccountStatus vClientAccountStatus)
        {
            dalClientAccountStatus oT = new dalClientAccountStatus(CurModUser);
            ListContainer oListContainer = new ListContainer();
            System.Data.DataTable dt = oT.getClientAccountStatusZoom(vClientAccountStatus);
            // When there are no rows, the message is sent and an empty container is still zipped
            // and returned.
            if (dt.Rows.Count > 0)
            {
                oListContainer.AddCollection(new object[] { getClientAccountStatusSC(dt) });
            }
            else
                ExceptionFormating.SendMessage("Client Account Status Details Does Not Exist.");
            return bllBase.ZipWithSerialization(oListContainer);

        }

        /// <summary>
        /// Each column is read only if the table has it. A missing text column gives "" and a
        /// missing NTOTALACCOUNTS gives 0, so tables of different shapes map without a lookup on an
        /// absent column.
        /// </summary>
        private List<modClientAccountStatus> getClientAccountStatusSC(System.Data.DataTable dt)
        {
            List<modClientAccountStatus> oClientAccountStatus = null;

            oClientAccountStatus = new List<modClientAccountStatus>();
            oClientAccountStatus = (from DataRow dr in dt.Rows
                                    select new modClientAccountStatus
                                    {
                                        cBoid = dt.Columns.Contains("CBOID") ? dr.GetString("CBOID") : "",
                                        cClientName = dt.Columns.Contains("CCLIENTNAME") ? dr.GetString("CCLIENTNAME") : "",
                                        cPANNo = dt.Columns.Contains("CPANNO") ? dr.GetString("CPANNO") : "",
                                        nTotalAccounts = dt.Columns.Contains("NTOTALACCOUNTS") ? dr.GetInt32("NTOTALACCOUNTS") : 0
                                    }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string strLog = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, oClientAccountStatus.GetType().FullName, oClientAccountStatus.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
            }

            return oClientAccountStatus;
        }

        public List<Model.MISReports.ClientStatus.modClientAccountStatus> getListFromFile(string vFileName)
        {
            List<Model.MISReports.ClientStatus.modClientAccountStatus> lstClientAccountStatus = new List<Model.MISReports.ClientStatus.modClientAccountStatus>();
            // Rejects names that are null or empty, contain invalid path characters, are rooted,
            // or contain a ".." segment, before the name is joined to the output folder.
            if (!IsRelativeToOutputFolder(vFileName))
                throw new ArgumentException("Invalid file name.", "vFileName");
            string cFileData = bllHelper.DownloadFile(Path.Combine(CurModUser.COUTPUTFOLDERPATH, vFileName));

            // Splits on Environment.NewLine exactly. Empty lines, such as the one after a trailing
            // newline, are skipped below.
            var data = cFileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            for (int i = 0; i < data.Length; i++)
            {
                if (data[i].Length > 0)
                {
                    // Fields are positional: 0 is the BO ID, 1 the client name, 2 the PAN, 3 the
                    // total accounts. A non-empty line with fewer than four fields throws
                    // IndexOutOfRangeException.
                    var stringData = data[i].Split(',');

                    Model.MISReports.ClientStatus.modClientAccountStatus rClientAccountStatus = new modClientAccountStatus();
                    rClientAccountStatus.cBoid = stringData[0];
                    rClientAccountStatus.cClientName = stringData[1];
                    rClientAccountStatus.cPANNo = stringData[2];
                    // TryParse acts only as a check. For example, "B1,N1,P1,3" sets nTotalAccounts
                    // to 3, while "B1,N1,P1,x" leaves it at its default and still adds the row.
                    int result = 0;
                    if (Int32.TryParse(stringData[3], out result))
                        rClientAccountStatus.nTotalAccounts = Convert.ToInt32(stringData[3]);
                    lstClientAccountStatus.Add(rClientAccountStatus);
                }
            }


            if (CurModUser.IsBranchLogin)
            {
                string strLog = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstClientAccountStatus.GetType().FullName, lstClientAccountStatus.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
            }

            return lstClientAccountStatus;
        }

        /// <summary>
        /// Returns false on an invalid name instead of throwing; the caller turns false into
        /// ArgumentException.
        /// </summary>
        private static bool IsRelativeToOutputFolder(string vFileName)
        {
            if (string.IsNullOrEmpty(vFileName) || vFileName.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || Path.IsPathRooted(vFileName))
                return false;
            // Splitting on both separator characters catches "a/../b" as well as "a\..\b". Only a
            // segment that is exactly ".." is refused, so names such as "..." pass.
            foreach (string segment in vFileName.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))
            {
                if (segment == "..")
                    return false;
            }
            return true;
        }
        #endregion

    }
}
