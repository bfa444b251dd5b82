/*
 * Serves fee codes and their holding and debt securities valuation slabs to callers as serialized
 * modZipClass payloads. Each public method builds a dalBSDAMaster bound to the user given to the
 * constructor, maps the returned DataTable rows onto model lists and serializes them. Save and
 * update pass their result string through ExceptionFormating and then reuse
 * getBSDAFeesDescription, so the reply to a write is the full fee code list read again. The shared
 * user also decides whether branch hit logs are written.
 */
using System;
    using System.Text;
    using System.Collections.Generic;
    using System.Linq;
    using Model;
    using System.Data;
    using DataAccessLayer.Masters;
    using Model.Masters;
    using Model.Settings;
    
namespace BusinessLogicLayer.Masters
{
    public class bllBSDAMaster
    {
        public bllBSDAMaster(Model.User.modUsers oUSer)
        {
            // Every data access call and every branch log check reads this user, so it must be set
            // before any method runs.
            CurrUser = oUSer;
        }

        private Model.User.modUsers _CurrUser;
        public Model.User.modUsers CurrUser
        {
            get { return _CurrUser; }
            set { _CurrUser = value; }
        }


        /// <summary>
        /// Method to get all the master Data which is Stored in the database.
        /// </summary>
        public modZipClass getBSDAFeesDescription()
        {
            // Stays null when the table has no rows, so an empty result serializes null rather
            // than an empty list.
            List<modFeesCodes> FeesCodesList = null;

             
            DataTable sqlTable = new DataTable();
            dalBSDAMaster dal = new dalBSDAMaster(CurrUser);

             sqlTable =dal.getBSDAFeesDescription();

            if (sqlTable.Rows.Count > 0)
                FeesCodesList = FillFeesCodes(sqlTable);
            return Serialization.Server.Serialize(FeesCodesList);
        }

        /// <summary>
        /// Method to get BSDA Holding description Details.
        /// </summary>
         public modZipClass getValuationDetails(string vFeesCode)
        {
            dalBSDAMaster dal = new dalBSDAMaster(CurrUser);
              DataTable sqlTable = dal.getValuationDetails(vFeesCode);



            // Starts as an empty list, so a null or empty table serializes an empty list, unlike
            // getBSDAFeesDescription, which sends null.
            List<modBSDAMaster> listmodBSDAMaster = new List<modBSDAMaster>();
            if (sqlTable != null && sqlTable.Rows.Count > 0)
            {
                // Each row becomes one slab with a holding valuation range, a charge, the dates
                // the charge applies between, and a debt securities valuation range.
                listmodBSDAMaster = (from dr in sqlTable.Rows.Cast<DataRow>()
                                     select new modBSDAMaster
                                     {
                                         NVALUTIONFROM = dr.GetInt64("nholdingvaluationfrom"),
                                         NVALUATIONTO = dr.GetInt64("nholdingvaluationto"),
                                         NCHARGES = dr.GetNullableDouble("ncharges",2),

                                         DSTARTDATE = dr.GetDateTime("dchargestartdate"),
                                         DENDDATE = dr.GetDateTime("dchargeenddate"),

                                         NDEBTVALUTIONFROM = dr.GetInt64("Ndebtsecuritiesvaluationfrom"),
                                         NDEBTVALUATIONTO = dr.GetInt64("Ndebtsecuritiesvaluationto")



                                     }).ToList();
                // Branch logins get a three-line log entry: method name, list type name and row
                // count. The format puts Environment.NewLine as {0} between them. For example,
                // with 3 slabs it is "getValuationDetails", the List type's full name, then "3".
                if (CurrUser.IsBranchLogin)
                {
                    string sLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, listmodBSDAMaster.GetType().FullName, listmodBSDAMaster.Count);
                    bllHelper.WriteBranchHitLog(CurrUser.LoginName, sLog);
                }
            }
            return Serialization.Server.Serialize(listmodBSDAMaster);

        }


        /// <summary>
        /// Fills the fees codes.
        /// </summary>
        /// <param name="vDataTable">The v data table.</param>
        private List<modFeesCodes> FillFeesCodes(DataTable vDataTable)
        {
            List<modFeesCodes> listmodFeesCodes = null;
            // Returns null rather than an empty list, which matches the null that
            // getBSDAFeesDescription serializes for an empty table.
            if (vDataTable.Rows.Count == 0) return null;
            listmodFeesCodes = (from dr in vDataTable.Rows.Cast<DataRow>()
                                    select new modFeesCodes
                                    {
                                        CFEESMAINCODE = dr.GetString("Cfeesmaincode"),
                                        CFEESMAINDESCRIPTION = dr.GetString("Cfeesmaindescription"),
                                        CAMCTYPE = dr.GetString("Camctype"),
                                     
                                        CISBSDA = dr.GetString("Cselect") == "1" ? true : false
                                    }).ToList();
            if (CurrUser.IsBranchLogin)
            {
                // GetCurrentMethod here yields FillFeesCodes, not the public method that called
                // it, so the log names this helper.
                string sLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, listmodFeesCodes.GetType().FullName, listmodFeesCodes.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, sLog);
            }
            return listmodFeesCodes;
        }





        /// <summary>
        /// Method to Save BSDA Holding/Debt Valuation Details data
        /// </summary>
        /// <param name="vlistmodFeescodes"></param>
        /// <param name="vlistmodBSDAMaster"></param>
        public modZipClass saveBSDAValuationdata( List<modFeesCodes> vlistmodFeescodes, List<modBSDAMaster> vlistmodBSDAMaster)
        {
            string result;
            dalBSDAMaster dalBSDA = new dalBSDAMaster(CurrUser);
            // The data layer's outcome comes back as a string, which HasError inspects instead of
            // a typed status.
            result= dalBSDA.saveBSDAValuationdata(vlistmodFeescodes, vlistmodBSDAMaster);


           
            // A refused save is sent as an exception; otherwise the caller receives the fee code
            // list reloaded after the save.
            if (ExceptionFormating.HasError(result)) ExceptionFormating.SendException(result);
            // The reload returns every fee code, not only those just saved.
            return  getBSDAFeesDescription();

        }
        /// <summary>
        /// Update BSDA Valuation
        /// </summary>
        /// <param name="vmodFeescodes"></param>
        public modZipClass UpdateBSDAValuation(modFeesCodes vmodFeescodes,List<modBSDAMaster>vlistmodBSDAMaster)
        {
            string result;
       
            dalBSDAMaster dalBSDA = new dalBSDAMaster(CurrUser);
            // Unlike saving, this passes one fee code with its slab list rather than a list of fee
            // codes.
            result = dalBSDA.UpdateBSDAValuation(vmodFeescodes, vlistmodBSDAMaster);
            // As with saving, a refused update is sent as an exception, and otherwise the
            // refreshed fee code list is returned.
            if (ExceptionFormating.HasError(result)) ExceptionFormating.SendException(result);
            return getBSDAFeesDescription(); 
        }
    }

}
