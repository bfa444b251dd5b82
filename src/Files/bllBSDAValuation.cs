/*
 * Loads the depository's valuation file of one date through the data access layer and returns its
 * rates as a zipped, serialised list. getValuation hands the file name and time to
 * dalImport.InsertDISValuation, which also fills vResult with a message. Each returned row becomes
 * a modImportClosingRateMaster stamped with the file time. The list is sorted by ISIN and passed
 * to bllBase.ZipWithSerialization.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model;
using Model.Files;
using Model.Settings;
using Model.User;

namespace BusinessLogicLayer.Files
{
    /// <summary>
    /// Import of the depository's DIS valuation file: the rates of one date, by ISIN, that value a
    /// client's holding (BSDA eligibility, DIS value checks).
    /// </summary>
    public class bllBSDAValuation
    {
        public modUsers CurModUser { get; set; }

        public bllBSDAValuation(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        public modZipClass getValuation(string vFileName, string vFileTime)
        {
            DataAccessLayer.dalImport objDAL = new DataAccessLayer.dalImport(CurModUser);
            string vResult = string.Empty;
            DataTable dt = objDAL.InsertDISValuation(vFileName, vFileTime, ref vResult);
            // vResult is read only here: a null or empty table passes the import's own message on
            // to SendMessage.
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendMessage(vResult);

            List<modImportClosingRateMaster> listValuation = (from DataRow dr in dt.Rows
                                                              select new modImportClosingRateMaster
                                                              {
                                                                  // Every row gets the vFileTime passed in as its
                                                                  // date, not a value read from the table.
                                                                  Date = vFileTime,
                                                                  ISINCode = dr.GetString("ISINCode"),
                                                                  CompanyName = dr.GetString("CompanyName"),
                                                                  ClosingRate = dr.GetString("ClosingRate"),
                                                                  Reason = dr.GetString("Reason"),
                                                                  Result = dr.GetString("Result")
                                                              }).OrderBy(p => p.ISINCode).ToList();
            return bllBase.ZipWithSerialization(listValuation);
        }
    }
}
