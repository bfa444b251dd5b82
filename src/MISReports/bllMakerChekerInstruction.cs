/*
 * Serves the maker-checker report in five shapes from one data-access query.
 * getMakerChekerReportDetails fetches a table for the parameters and then picks a mapper. The
 * account-opening report name is checked first. Otherwise the instruction type string selects the
 * all-instruction summary, DIS issue, DIS stop or, for any other value, the plain instruction
 * mapper. Each mapper builds its own model list and writes the branch hit log under its own method
 * name, and the chosen list is serialized into a modZipClass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.MISReports;
using Model.Settings;
using Model.User;
using System.Reflection;

namespace BusinessLogicLayer.MISReports
{
    public class bllMakerChekerInstruction
    {
        /// <summary>
        /// Private user set in the constructor. Each mapper reads its IsBranchLogin and LoginName.
        /// </summary>
        private modUsers CurrUser_;
        private modUsers CurrUser
        {
            get { return CurrUser_; }
            set { CurrUser_ = value; }
        }
        public bllMakerChekerInstruction(modUsers vCurrUser)
        {
            CurrUser = vCurrUser;
        }
        public modZipClass getMakerChekerReportDetails(modMakerChekerReportParam vParam)
        {
            DataAccessLayer.MISReports.dalMakerChekerInstruction _dalMakerChekerInstruction = new DataAccessLayer.MISReports.dalMakerChekerInstruction(CurrUser);
            DataTable dT = _dalMakerChekerInstruction.getMakerChekerReportDetails(vParam);
            // Both empty-table checks come before dispatch, so the report name and instruction
            // type are examined only after the table has been checked.
            if (dT == null)
                Model.ExceptionFormating.SendException("Record not Fround");
            if (dT.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Record not Fround");

            // ReportName is tested before CINSTRUCTIONTYPE, so an account-opening request is
            // mapped as account opening whatever instruction type it also carries.
            if (vParam.ReportName == Model.Settings.ReportName.AccountOpening)
                return Serialization.Server.Serialize(FillAccountOpening(dT));
            else
            {
                // The strings are compared with ==, which is exact and case-sensitive. "DISIssue"
                // selects the issue mapper, but "disissue", an empty string or null all fall
                // through to FillInstruction.
                if (vParam.CINSTRUCTIONTYPE == "AllInstructionSummary")
                    return Serialization.Server.Serialize(FillAllInstruction(dT));
                else if (vParam.CINSTRUCTIONTYPE == "DISIssue")
                    return Serialization.Server.Serialize(FillDISIssue(dT));
                else if (vParam.CINSTRUCTIONTYPE == "DISStop")
                    return Serialization.Server.Serialize(FillDISSTOP(dT));
                else
                    return Serialization.Server.Serialize(FillInstruction(dT));
            }
        }
        /// <summary>
        /// Maps summary rows: TP goes to CTP, TOTAL is read as Int32, QUANTITY goes through
        /// GetNullableDouble with 2, and the min and max serial columns are read as strings. With
        /// no rows the result is an empty list, not null.
        /// </summary>
        private List<modMakerChekerAllInstruction> FillAllInstruction(DataTable dt)
        {
            List<modMakerChekerAllInstruction> _modListObject = (from DataRow dr in dt.Rows
                                                                 select new modMakerChekerAllInstruction
                                                                 {
                                                                     CTP = dr.GetString("TP"),
                                                                     NTOTAL = dr.GetInt32("TOTAL"),
                                                                     NQUANTITY = dr.GetNullableDouble("QUANTITY", 2),
                                                                     NMINNSERIAL = dr.GetString("MINNSERIALNO"),
                                                                     NMAXNSERIAL = dr.GetString("MAXNSERIALNo")
                                                                 }).ToList();
            // Branch logins log FillAllInstruction, the list type and the count, on three lines.
            if (CurrUser.IsBranchLogin)
            {
                string logInfo = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _modListObject.GetType().FullName, _modListObject.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, logInfo);
            }
            return _modListObject;

        }
        /// <summary>
        /// Per-instruction rows: the serial number is read as a string from CSERIALNO into
        /// NSERIALNO. QUANTITY uses 3 as the second argument, where the summary uses 2, and NVALUE
        /// is read with GetDouble rather than a nullable reader. Maker and checker come from MAKER
        /// and CHECKER, without the C prefix.
        /// </summary>
        private List<modMakerChekerInstruction> FillInstruction(DataTable dt)
        {
            List<modMakerChekerInstruction> _modListObject = (from DataRow dr in dt.Rows
                                                              select new modMakerChekerInstruction
                                                              {
                                                                  DDATEOFISSUE = dr.GetDateTime("DDATEOFISSUE"),
                                                                  NSERIALNO = dr.GetString("CSERIALNO"),
                                                                  CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                                  CISINCODE = dr.GetString("CISINCODE"),
                                                                  NQUANTITY = dr.GetNullableDouble("QUANTITY", 3),
                                                                  CLRT = dr.GetString("CLRT"),
                                                                  CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                                                  CISINNAME = dr.GetString("CISINNAME"),
                                                                  NVALUE = dr.GetDouble("NVALUE"),
                                                                  CMAKER = dr.GetString("MAKER"),
                                                                  CHECKER = dr.GetString("CHECKER"),
                                                                  CRECHECKER = dr.GetString("CRECHECKER")
                                                              }).ToList();
            // The method name in this entry shows which shape was served, for example
            // FillInstruction for any unmatched instruction type.
            if (CurrUser.IsBranchLogin)
            {
                string logInfo = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _modListObject.GetType().FullName, _modListObject.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, logInfo);
            }
            return _modListObject;

        }
        /// <summary>
        /// Account-opening rows: client, reference, branch and family codes, the opening date and
        /// the status description. Maker and checker are read here from CMAKER and CCHECKER, unlike
        /// the instruction mappers.
        /// </summary>
        private List<modMakerChekerAccountOpeing> FillAccountOpening(DataTable dt)
        {
            List<modMakerChekerAccountOpeing> _modListObject = (from DataRow dr in dt.Rows
                                                                select new modMakerChekerAccountOpeing
                                                                {
                                                                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                                                    CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
                                                                    CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                                                    CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                                                    DACCOUNTOPENINGDATE = dr.GetDateTime("DACCOUNTOPENINGDATE"),
                                                                    CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                                                                    CMAKER = dr.GetString("CMAKER"),
                                                                    CCHECKER = dr.GetString("CCHECKER")
                                                                }).ToList();
            // Logs FillAccountOpening, the list type and the row count for branch logins.
            if (CurrUser.IsBranchLogin)
            {
                string logInfo = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _modListObject.GetType().FullName, _modListObject.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, logInfo);
            }
            return _modListObject;

        }
        
        /// <summary>
        /// DIS issue rows carry the cheque range as two strings, the book number as Int64 and the
        /// slip book tag. Maker and checker come from MAKER and CHECKER.
        /// </summary>
        private List<modDISIssueMakerChekerInstruction> FillDISIssue(DataTable dt)
        {
            List<modDISIssueMakerChekerInstruction> _modListObject = (from DataRow dr in dt.Rows
                                                                      select new modDISIssueMakerChekerInstruction
                                                                      {
                                                                          DISSUEDON = dr.GetDateTime("DISSUEDON"),
                                                                          CSTARTCHEQUENO = dr.GetString("CSTARTCHEQUENO"),
                                                                          CENDCHEQUENO = dr.GetString("CENDCHEQUENO"),
                                                                          CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                                          CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                                                          NBOOKNUMBER = dr.GetInt64("NBOOKNUMBER"),
                                                                          CMAKER = dr.GetString("MAKER"),
                                                                          CHECKER = dr.GetString("CHECKER"),
                                                                          CSLIPBOOKTAG = dr.GetString("CSLIPBOOKTAG")

                                                                      }).ToList();
            // The branch hit log here names FillDISIssue together with the list type and count.
            if (CurrUser.IsBranchLogin)
            {
                string logInfo = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _modListObject.GetType().FullName, _modListObject.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, logInfo);
            }
            return _modListObject;
        }
        /// <summary>
        /// DIS stop rows follow the issue shape but drop the book number and checker. Only the
        /// maker is mapped, alongside the stop date, cheque range, client and slip book tag.
        /// </summary>
        private List<modDISStopMakerChekerInstruction> FillDISSTOP(DataTable dt)
        {
            List<modDISStopMakerChekerInstruction> _modListObject = (from DataRow dr in dt.Rows
                                                                     select new modDISStopMakerChekerInstruction
                                                                     {
                                                                         DSTOPDATE = dr.GetDateTime("DSTOPDATE"),
                                                                         CSTARTCHEQUENO = dr.GetString("CSTARTCHEQUENO"),
                                                                         CENDCHEQUENO = dr.GetString("CENDCHEQUENO"),
                                                                         CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                                         CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                                                         CMAKER = dr.GetString("MAKER"),
                                                                         CSLIPBOOKTAG = dr.GetString("CSLIPBOOKTAG")
                                                                     }).ToList();
            // Logs FillDISSTOP, the list type and the row count for branch logins.
            if (CurrUser.IsBranchLogin)
            {
                string logInfo = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _modListObject.GetType().FullName, _modListObject.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, logInfo);
            }
            return _modListObject;

        }
    }
}
