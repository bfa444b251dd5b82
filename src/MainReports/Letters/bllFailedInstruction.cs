/*
 * Builds failed-instruction letter data. dalFailedInstruction returns a table for the given
 * parameters, and FillFailedInstruction maps each row to a modFailedInstruction. That model
 * carries settlement, ISIN, quantity, rejection code and client address fields.
 * getFailedInstruction returns the list zipped inside a ListContainer, and
 * getFailedInstructionXtraReport returns it as the "FailedInstruction" entry of a dictionary.
 * Unlike the dormant and POA builders, this class maps the rows in the order the data layer
 * returns them, with no sort by CCLIENTBOID. ApplyIndex numbers the rows, and its counters persist
 * across calls on the instance.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DataAccessLayer.MainReports.Letters;
using Model;
using Model.MainReports.Letters;
using Model.Settings;
using Model.User;

#endregion

namespace BusinessLogicLayer.MainReports.Letters
{
   public sealed class bllFailedInstruction
    {
       /// <summary>
       /// Counters for ApplyIndex: the previous BOID, the number it got, and the next number to
       /// issue, starting at 1.
       /// </summary>
       private string _OldBOID;
       private int _OldIndex;
       private int _CurrentIndex = 1;

       public bllFailedInstruction(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modUsers CurModUser { get; set; }

        public Dictionary<string, object> getFailedInstructionXtraReport(FailedInstructionParam vFailedInstructionParam)
        {
            var vDictionary = new Dictionary<string, object>();
            var modReports = new List<modFailedInstruction>();
            var dtbl = new dalFailedInstruction(CurModUser).getFailedInstruction(vFailedInstructionParam);
            dtbl.TableName = "tblFailedInstruction";
            if (dtbl.Rows.Count > 0)
            {
                // The table is passed unsorted, so rows of one client share an index only when the
                // data layer already returns them side by side; BOIDs A, B, A are numbered 1, 2,
                // 3.
                modReports = FillFailedInstruction(dtbl);
            }
            // modReports stays the initial empty list when the table has no rows, so an empty
            // result is caught by the Count test.
            if (modReports == null || modReports.Count == 0)
                ExceptionFormating.SendMessage("Record not found");
            vDictionary.Add("FailedInstruction", modReports);
            return vDictionary;
        }

        public modZipClass getFailedInstruction(FailedInstructionParam vFailedInstructionParam)
        {
            var vListContainer = new ListContainer();
            var modReports = new List<modFailedInstruction>();
            var dtbl = new dalFailedInstruction(CurModUser).getFailedInstruction(vFailedInstructionParam);
            dtbl.TableName = "tblFailedInstruction";
            if (dtbl.Rows.Count > 0)
            {
                modReports = FillFailedInstruction(dtbl);
                vListContainer.AddCollection(modReports);
            }
            // The message is sent only for a zero-row table; otherwise the container holding the
            // mapped list is zipped and returned.
            if (dtbl != null && dtbl.Rows.Count == 0)
                ExceptionFormating.SendMessage("Failed Instruction Details Does Not Exist.");
            return bllBase.ZipWithSerialization(vListContainer);
        }

        /// <summary>
        /// Returns the previous number when the BOID repeats the last one; otherwise it records the
        /// BOID, advances _OldIndex, and returns _CurrentIndex before incrementing it. This keeps
        /// _OldIndex equal to the value just issued: from (null, 0, 1), BOID X returns 1 and leaves
        /// (X, 1, 2).
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID) return _OldIndex;
            _OldBOID = currentBOID;
            _OldIndex++;
            return _CurrentIndex++;
        }

        private List<modFailedInstruction> FillFailedInstruction(DataTable vDataTable)
        {
            List<modFailedInstruction> VReportFailedInstruction = null;
            if (vDataTable.Rows.Count == 0) return null;
            // ToList runs the Select once and in row order, which ApplyIndex depends on because
            // each call changes the counters.
            VReportFailedInstruction = vDataTable.Rows.Cast<DataRow>().Select(dr => new modFailedInstruction
            {
                INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CISINCODE = dr.GetString("CISINCODE"),
                CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                CNSDLDESCRIPTION = dr.GetString("CNSDLDESCRIPTION"),
                COTHERSETTLENO = dr.GetString("COTHERSETTLENO"),
                CSETTLEMENTNO = dr.GetString("CSETTLEMENTNO"),
                CREJECTIONCODE1 = dr.GetString("CREJECTIONCODE1"),
                DTRANSACTIONDATE = dr.GetNullableDateTime("DTRANSACTIONDATE"),
                NQUANTITY = dr.GetInt32("NQUANTITY"),
                CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                CCLIENTFAXNO = dr.GetString("CCLIENTFAXNO")
            }).ToList();
            // Branch logins get a hit-log entry made of the method name, the list's full type name
            // and the number of records, separated by newlines.
            if (CurModUser.IsBranchLogin)
            {
                var callInfo = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                             VReportFailedInstruction.GetType().FullName, VReportFailedInstruction.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, callInfo);
            }
            return VReportFailedInstruction;
        }

    }
}
