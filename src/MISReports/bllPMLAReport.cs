/*
 * Builds a report for a parameter object. The data layer returns a DataTable, each row is mapped
 * to one modPMLAIncomeValueTran, and the list is serialized into a modZipClass for the caller. The
 * user given to the constructor is handed to the data layer. The same user also decides whether a
 * line is written to the branch hit log once the rows are mapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using Model.Settings;
using DataAccessLayer.MISReports;
using Model.MISReports;
using BusinessLogicLayer.Helper;
using Serialization;

namespace BusinessLogicLayer.MISReports
{
    public class bllPMLAReport
    {
        /// <summary>
        /// Backing field for CurrUser. The constructor sets it, and getPMLAReport reads it for the
        /// data-layer call, the branch-login check and the log name.
        /// </summary>
        Model.User.modUsers mvmodUsers;

        public bllPMLAReport(Model.User.modUsers oUser)
        {
            CurrUser = oUser;
        }

        public Model.User.modUsers CurrUser
        {

            get { return mvmodUsers; }
            set { mvmodUsers = value; }
        }

        /// <summary>
        /// Reads the rows, maps them one to one and serializes the list. When the table is null or
        /// has no rows, SendMessage is called with 'Records not found.' before the mapping runs.
        /// </summary>
        public modZipClass getPMLAReport(modPMLAIncomeValueTranParam vmodPMLAIncomeValueTranParam)
        {
            List<modPMLAIncomeValueTran> l_modPMLAIncomeValueTran = new List<modPMLAIncomeValueTran>();
            dalPMLAIncomeValueTran _dalPMLAIncomeValueTran = new dalPMLAIncomeValueTran(CurrUser);
            var _dt = _dalPMLAIncomeValueTran.getPMLAIncomeValueTran(vmodPMLAIncomeValueTranParam);
            if (_dt == null || _dt.Rows.Count == 0) Model.ExceptionFormating.SendMessage("Records not found.");
            // Column names are read exactly as given. Address part 1 is always followed by a
            // space. Parts 2 to 4 each get a leading comma and are dropped when null, empty or
            // whitespace. Example: parts '12 Main St', '', 'Town' and ' ' give '12 Main St ,Town'.
            l_modPMLAIncomeValueTran = (from DataRow dr in _dt.Rows
                                        select new modPMLAIncomeValueTran
                                        {
                                            CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                                            CCLIENTNAME = BLLExtension.GetString(dr, "CCLIENTNAME"),
                                            CBRANCHCODE = BLLExtension.GetString(dr, "CBRANCHCODE"),
                                            CGROUPCODE = BLLExtension.GetString(dr, "CGROUPCODE"),
                                            CFAMILYCODE = BLLExtension.GetString(dr, "CFAMILYCODE"),
                                            DTRANSACTIONDATE = BLLExtension.GetDateTime(dr, "DTRANSACTIONDATE"),
                                            CAIDESCRIPTION = BLLExtension.GetString(dr, "CAIDESCRIPTION"),
                                            CCATEGORYDESC = BLLExtension.GetString(dr, "CCATEGORYDESC"),
                                            CCLIENTADDRESS = string.Format("{0} {1}{2}{3}",
                                                BLLExtension.GetString(dr, "CCLIENTADDRESS1"),
                                            string.IsNullOrWhiteSpace(BLLExtension.GetString(dr, "CCLIENTADDRESS2"))
                                            ? string.Empty : "," + BLLExtension.GetString(dr, "CCLIENTADDRESS2"),
                                            string.IsNullOrWhiteSpace(BLLExtension.GetString(dr, "CCLIENTADDRESS3"))
                                            ? string.Empty : "," + BLLExtension.GetString(dr, "CCLIENTADDRESS3"),
                                            string.IsNullOrWhiteSpace(BLLExtension.GetString(dr, "CCLIENTADDRESS4"))
                                            ? string.Empty : "," + BLLExtension.GetString(dr, "CCLIENTADDRESS4")),
                                            CCLIENTPINCODE = BLLExtension.GetString(dr, "CCLIENTPINCODE"),
                                            CCLIENTTELEPHONENO = BLLExtension.GetString(dr, "CCLIENTTELEPHONENO"),
                                            CCUSTOMEROCCUPATIONTYPE = BLLExtension.GetString(dr, "CCUSTOMEROCCUPATIONTYPE"),
                                            DDATEOFBIRTH = BLLExtension.GetNullableDateTime(dr, "DDATEOFBIRTH"),
                                            NAGENOW = BLLExtension.GetInt32(dr, "NAGENOW"),
                                            NCREDITQTY = BLLExtension.GetNullableDouble(dr, "NCREDITQTY", 2),
                                            NDEBITQTY = BLLExtension.GetNullableDouble(dr, "NDEBITQTY", 2),
                                            NVAL = BLLExtension.GetInt32(dr, "NVAL")
                                        }).ToList();

            // For branch logins the log entry has three lines: the method name, the list's full
            // type name and the row count. Example: five rows end the entry with '5'.
            if (CurrUser.IsBranchLogin)
            {
                var s = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, l_modPMLAIncomeValueTran.GetType().FullName, l_modPMLAIncomeValueTran.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, s);
            }

            return Server.Serialize(l_modPMLAIncomeValueTran);
        }

    }



}
