/*
 * Produces branch-wise or family-wise holding statements, with the query chosen by the ReportName
 * on the parameter object. getHoldingStatementBrFm maps the rows into modHoldingStatement objects
 * and returns them zipped. getHoldingStatementBrFm4Report returns the raw DataTable, renamed, for
 * report use. Both methods pick the data-access call in the same way, and both pass a missing or
 * empty table to ExceptionFormating.SendMessage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DataAccessLayer.MainReports.HoldingStatment;
using Model;
using Model.MainReports.HoldingStatment;
using Model.Settings;
using Model.User;

namespace BusinessLogicLayer.MainReports.HoldingStatment
{
    public sealed class bllHoldingStatment
    {
        /// <summary>
        /// Set only through the constructor or the public setter; each call builds its
        /// dalHoldingStatment from it.
        /// </summary>
        private modUsers _mCurModUser;
        public modUsers CurModUser
        {
            get { return _mCurModUser; }
            set { _mCurModUser = value; }
        }
       
        public bllHoldingStatment(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass getHoldingStatementBrFm(HoldingStatementParam vHoldingStatementParam)
        {



            // Stays null unless rows are mapped, and that null is what reaches
            // ZipWithSerialization on the no-rows path.
            List<modHoldingStatement> vHoldingStatements = null;
            DataTable createOut = null;           
            dalHoldingStatment dalHstmt = new dalHoldingStatment(CurModUser);
            // Only Branchwiseholding and Familywiseholding select a query; any other ReportName
            // leaves createOut null.
            if (vHoldingStatementParam.ReportName == ReportName.Branchwiseholding)
            { createOut = dalHstmt.getBranchWiseHolding(vHoldingStatementParam); }
            else if (vHoldingStatementParam.ReportName == ReportName.Familywiseholding)
            { createOut = dalHstmt.getFamilyWiseHolding(vHoldingStatementParam); }
            if (createOut == null)
                ExceptionFormating.SendMessage("Record Not Found");

            if (createOut.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                if (createOut.Rows.Count == 0)
                    return null;

                // Several model fields are fed from differently named columns: CHOLDINGDES from
                // HOLDINGDES, NCLOSINGRATE from CLOSINGRATE, NHOLDINGVALUE from HOLDINGVALUE and
                // CISINNAME from ISINNAME.
                vHoldingStatements = createOut.Rows.Cast<DataRow>()
                    .Select(dr => new modHoldingStatement()
                    {
                        NBENACCOUNTTYPE = BLLExtension.GetInt32(dr, "NBENACCOUNTTYPE"),
                        CHOLDINGDES = BLLExtension.GetString(dr, "HOLDINGDES"),
                        NFREEBALANCE = BLLExtension.GetDouble(dr, "NFREEBALANCE"),
                        NCLOSINGRATE = BLLExtension.GetDouble(dr, "CLOSINGRATE"),
                        NHOLDINGVALUE = BLLExtension.GetDouble(dr, "HOLDINGVALUE"),
                        CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                        CISINNAME = BLLExtension.GetString(dr, "ISINNAME")
                    }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    // Logged only after mapping, so the count is the number of statement rows, for
                    // example 12 for a twelve-row table.
                    string strAppendMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, vHoldingStatements.GetType().FullName, vHoldingStatements.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strAppendMsg);
                }
            }
            return bllBase.ZipWithSerialization(vHoldingStatements);
        }

        /// <summary>
        /// Uses the same ReportName branching as getHoldingStatementBrFm but skips mapping and
        /// logging, and hands back the DataTable itself.
        /// </summary>
        public DataTable getHoldingStatementBrFm4Report(HoldingStatementParam vHoldingStatementParam)
        {

            DataTable createOut = null;
            dalHoldingStatment dalHstmt = new dalHoldingStatment(CurModUser);
            if (vHoldingStatementParam.ReportName == ReportName.Branchwiseholding)
            { createOut = dalHstmt.getBranchWiseHolding(vHoldingStatementParam); }
            else if (vHoldingStatementParam.ReportName == ReportName.Familywiseholding)
            { createOut = dalHstmt.getFamilyWiseHolding(vHoldingStatementParam); }
            if (createOut == null)
                ExceptionFormating.SendMessage("Record Not Found");
            if (createOut.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            // Callers that look the table up by name will find it as tblHolding.
            createOut.TableName = "tblHolding";
            return createOut;
        }


    }
}
