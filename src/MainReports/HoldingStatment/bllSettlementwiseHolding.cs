/*
 * Returns settlement-wise holdings together with a report-notes string, both packed into one
 * ListContainer and serialized. The query runs through dalSettlementwiseHolding, and each row is
 * mapped to a modSettlementwiseholding that also carries client address, branch and family fields.
 * The notes come from a bllHolding built with the same user.
 */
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
    public class bllSettlementwiseHolding
    {
        modUsers _mCurrUSer;
        public bllSettlementwiseHolding(modUsers oUSer)
        {
            CurrUSer = oUSer;           
        }
        /// <summary>
        /// Private, so the user can only be supplied through the constructor.
        /// </summary>
        private modUsers CurrUSer
        { 
            get{return _mCurrUSer;}
            set { _mCurrUSer = value;}
        }

        public modZipClass getSettlementwiseHolding(modSettlementwiseholdingParam modParam)
        {




            // The data-access object is created per call and used once; a null or empty result
            // goes to SendException.
            DataTable createOut = new dalSettlementwiseHolding(CurrUSer).getSettlementwiseHolding(modParam);
            if (createOut == null || createOut.Rows.Count == 0)
                ExceptionFormating.SendException("No Records found.");

            ListContainer Resulttable = new ListContainer();
            // The three amount columns are read through GetNullableDouble with an extra argument
            // of 2, rather than through GetDouble as in the other holding classes.
            List<modSettlementwiseholding> holdingStatements = createOut.Rows.Cast<DataRow>()
            .Select(dr => new modSettlementwiseholding()
            {
                NBENACCOUNTTYPE = BLLExtension.GetInt32(dr, "NBENACCOUNTTYPE"),
                HOLDINGDES = BLLExtension.GetString(dr, "HOLDINGDES"),
                NFREEBALANCE = BLLExtension.GetNullableDouble(dr, "NFREEBALANCE",2),
                CLOSINGRATE = BLLExtension.GetNullableDouble(dr, "CLOSINGRATE",2),
                HOLDINGVALUE = BLLExtension.GetNullableDouble(dr, "HOLDINGVALUE",2),
                CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                CISINNAME = BLLExtension.GetString(dr, "ISINNAME"),
                CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                CMARKETCODE = BLLExtension.GetString(dr, "CMARKETCODE"),
                CMARKETTYPEDESC = BLLExtension.GetString(dr, "CMARKETTYPEDESC"),
                CSETTLEMENTNO = BLLExtension.GetString(dr, "CSETTLEMENTNO"),
                CCLIENTNAME = BLLExtension.GetString(dr, "CCLIENTNAME"),
                 CCLIENTADDRESS1 = BLLExtension.GetString(dr, "CCLIENTADDRESS1"),
                 CCLIENTADDRESS2 = BLLExtension.GetString(dr, "CCLIENTADDRESS2"),
                 CCLIENTADDRESS3 = BLLExtension.GetString(dr, "CCLIENTADDRESS3"),
                 CCLIENTADDRESS4 = BLLExtension.GetString(dr, "CCLIENTADDRESS4"),
                 CCLIENTPINCODE = BLLExtension.GetString(dr, "CCLIENTPINCODE"),
                 CBRANCHCODE = BLLExtension.GetString(dr, "CBRANCHCODE"),
                 CFAMILYCODE = BLLExtension.GetString(dr, "CFAMILYCODE"), 


            }).ToList();
            // The holdings list is added first and the notes string second, so inside the
            // container the notes always follow the list.
            Resulttable.Add(holdingStatements);
            // Fetched only after mapping succeeds, through a new bllHolding bound to the same
            // user.
            string reportNotes=new bllHolding(CurrUSer).getReportsNotes(1, 32,true);
            Resulttable.Add(reportNotes);

            if (CurrUSer.IsBranchLogin)
            {
                // The count logged is the number of holding rows only; the notes entry is not
                // counted.
                string strAppendMsg = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodInfo.GetCurrentMethod().Name, holdingStatements.GetType().FullName, holdingStatements.Count);
                bllHelper.WriteBranchHitLog(CurrUSer.LoginName, strAppendMsg);

            }
            // The container is serialized with Serialization.Server.Serialize, not with the
            // ZipWithSerialization call used by bllHoldingStatment.
            return Serialization.Server.Serialize  (Resulttable);
        } 


    }
}
