/*
 * Serves two IPO allotment lookups. bllgetISINIPOAllotmentDetails lists the ISINs, with their
 * transaction dates, that match the criteria. bllgetIPOAllotmentDetails lists the client-level
 * allotment rows. Both read through dalIPOAllotmentDetails using the same parameter type, map rows
 * with the BLLExtension helpers, log branch hits and return the serialized list.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DataAccessLayer.MainReports.IsinWiseDetails;
using Model;
using Model.MainReports.IsinWiseDetails;
using Model.Settings;
using Model.User;

namespace BusinessLogicLayer.MainReports.IsinWiseDetails
{
    public class bllIPOAllotmentDetails
    {
        modUsers _mCurrUSer;
        public bllIPOAllotmentDetails(modUsers oUser)
        {
            CurrUSer = oUser;
        }
        /// <summary>
        /// Public and settable, but each method reads it afresh when it builds its data-access
        /// object.
        /// </summary>
        public modUsers CurrUSer
        {
            get { return _mCurrUSer; }
            set { _mCurrUSer = value; }
        }
         public modZipClass bllgetISINIPOAllotmentDetails(modIPOAllotmentDetailsParam modParam)
        {

            // A null or empty table is passed to SendMessage, not to the SendException used by the
            // holding classes.
            DataTable createOut = new dalIPOAllotmentDetails(CurrUSer).dalgetISINIPOAllotmentDetails(modParam);
            if (createOut == null || createOut.Rows.Count == 0)
                ExceptionFormating.SendMessage("ISIN not found for selected Criteria.");



             // The result rows reuse the parameter model type and fill only its ISIN code, ISIN
             // name and transaction date.
             List<modIPOAllotmentDetailsParam> modIPOAllotmentdetails = createOut.Rows.Cast<DataRow>()
            .Select(dr => new modIPOAllotmentDetailsParam()
            {
                CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                CISINNAME = BLLExtension.GetString(dr, "CISINNAME"),
                DTRANSACTIONDATE = BLLExtension.GetDateTime(dr, "DTRANSACTIONDATE"),


            }).ToList();

             if (CurrUSer.IsBranchLogin)
             {
                 // The logged type name is that of the parameter-typed list built above.
                 string strAppendMsg = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodInfo.GetCurrentMethod().Name, modIPOAllotmentdetails.GetType().FullName, modIPOAllotmentdetails.Count);
                 bllHelper.WriteBranchHitLog(CurrUSer.LoginName, strAppendMsg);

             }

             return Serialization.Server.Serialize(modIPOAllotmentdetails);
        }

         public modZipClass bllgetIPOAllotmentDetails(modIPOAllotmentDetailsParam modParam)
         {

             // Receives the same parameter type as the ISIN lookup, so one parameter object can
             // feed both methods.
             DataTable createOut = new dalIPOAllotmentDetails(CurrUSer).dalgetIPOAllotmentDetails(modParam);
             if (createOut == null || createOut.Rows.Count == 0)
                 ExceptionFormating.SendMessage("Records not found for selected ISIN.");



             // NNSDLDPMTRANSACTIONNO is read as a 64-bit integer, CBRANCHNAME comes from the
             // Cbranchname column, and CLDCODE comes from CLDCLIENTCODE.
             List<modIPOAllotmentDetails> modIPOAllotmentdetails = createOut.Rows.Cast<DataRow>()
            .Select(dr => new modIPOAllotmentDetails()
            {
                CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                CCLIENTNAME = BLLExtension.GetString(dr, "CCLIENTNAME"),
                DTRANSACTIONDATE = BLLExtension.GetDateTime(dr, "DTRANSACTIONDATE"),
                NNSDLDPMTRANSACTIONNO = BLLExtension.GetInt64(dr, "NNSDLDPMTRANSACTIONNO"),
                NQUANTITY = BLLExtension.GetDouble(dr, "NQUANTITY"),
                CBRANCHCODE = BLLExtension.GetString(dr, "CBRANCHCODE"),
                CBRANCHNAME = BLLExtension.GetString(dr, "Cbranchname"),
                CLDCODE = BLLExtension.GetString(dr, "CLDCLIENTCODE"),


            }).ToList();
             if (CurrUSer.IsBranchLogin)
             {
                 string strAppendMsg = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodInfo.GetCurrentMethod().Name, modIPOAllotmentdetails.GetType().FullName, modIPOAllotmentdetails.Count);
                 bllHelper.WriteBranchHitLog(CurrUSer.LoginName, strAppendMsg);

             }

             // Returned serialized but not zipped, the same as the ISIN list above.
             return Serialization.Server.Serialize(modIPOAllotmentdetails);
         }
    }
}
