/*
 * Reads and saves fee charge settings through dalChargesMaster. The three charge queries (by main
 * fee code, defaults, and report filter) all send their DataTable through FillChargesMaster, while
 * getFeesDescription uses FillFeesCodes; each result is passed to Serialize and returned as a
 * modZipClass. An empty table leaves the list null, so null is what gets serialized. SaveCharges
 * forwards the model and returns the data layer's string. Branch logins get a hit-log entry
 * written from inside the fill helpers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DataAccessLayer.Masters;
using Model.Masters;
using Model.User;
using Serialization;


namespace BusinessLogicLayer.Masters
{
    public class bllChargesMaster : bllBase
    {
        /// <summary>
        /// User handed to each dalChargesMaster and checked for branch login when logging.
        /// </summary>
        public Model.User.modUsers _CurrentUser { get; set; }
        public bllChargesMaster(Model.User.modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        public Model.Settings.modZipClass getChargesMaster(string _FeesMainCode)
        {
            List<modChargeMaster> lmodChargeMaster = null;
            DataTable dt = new DataTable();
            dalChargesMaster objdalChargesMaster = new dalChargesMaster(_CurrentUser);
            dt = objdalChargesMaster.getChargesMaster(_FeesMainCode);
            // FillChargesMaster is reached only when rows exist, so its own empty check is a
            // second guard.
            if (dt.Rows.Count > 0) lmodChargeMaster = FillChargesMaster(dt);
            return lmodChargeMaster.Serialize();
        }
        /// <summary>
        /// Maps each row one-to-one to modChargeMaster; the double columns use the nullable reader
        /// with 6 passed for NPERCENTAGE and 2 for the others, while NFEESCODE, NMULTIPLEOFF,
        /// NAMCCODE and both dates use non-nullable readers.
        /// </summary>
        private List<modChargeMaster> FillChargesMaster(DataTable vDataTable)
        {
            List<modChargeMaster> lmodChargeMaster = null;
            if (vDataTable.Rows.Count == 0) return null;
            lmodChargeMaster = vDataTable.Rows.Cast<DataRow>()
                     .Select(dr => new modChargeMaster()
                     {

                         NFEESCODE = dr.GetInt32("NFEESCODE"),
                         CFEESDESCRIPTION = dr.GetString("CFEESDESCRIPTION"),
                         NFIXEDAMOUNT = dr.GetNullableDouble("NFIXEDAMOUNT", 2),
                         NMINIMUM = dr.GetNullableDouble("NMINIMUM", 2),
                         NMAXIMUM = dr.GetNullableDouble("NMAXIMUM", 2),
                         NPERCENTAGE = dr.GetNullableDouble("NPERCENTAGE", 6),
                         NPERCERTIFICATE = dr.GetNullableDouble("NPERCERTIFICATE", 2),
                         CCERTQTY = dr.GetString("CCERTQTY"),
                         NMULTIPLEOFF = dr.GetInt32("NMULTIPLEOFF"),
                         NFREE = dr.GetNullableInt32("NFREE"),
                         DCHARGESTARTDATE = dr.GetDateTime("DCHARGESTARTDATE"),
                         DCHARGESENDDATE = dr.GetDateTime("DCHARGESENDDATE"),
                         CFEESMAINCODE = dr.GetString("CFEESMAINCODE"),
                         CFEESMAINDESCRIPTION = dr.GetString("CFEESMAINDESCRIPTION"),
                         COPERATOR = dr.GetString("COPERATOR"),
                         NAMCCODE = dr.GetInt32("NAMCCODE"),
                         CSETASDEFAULT = dr.GetString("CSETASDEFAULT"),
                         CHOLDINGCHECK=dr.GetString("CHOLDINGCHECK")
                     }).ToList();

            if (_CurrentUser.IsBranchLogin)
            {
                // GetCurrentMethod here names FillChargesMaster, not the public caller, so the log
                // entry reads the same for getChargesMaster, getDefaultChargesMaster and
                // getChargesMasterRpt; its last line is the row count.
                string str = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lmodChargeMaster.GetType().FullName, lmodChargeMaster.Count);
                 bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, str);
            }
            return lmodChargeMaster;
        }
        public Model.Settings.modZipClass getFeesDescription()
        {
            List<modFeesCodes> lmodFeesCodes = null;
            DataTable dt = new DataTable();
            dalChargesMaster objdalChargesMaster = new dalChargesMaster(_CurrentUser);
            dt = objdalChargesMaster.getFeesDescription();
            if (dt.Rows.Count > 0) lmodFeesCodes = FillFeesCodes(dt);
            return lmodFeesCodes.Serialize();
        }
        /// <summary>
        /// Maps each row to a modFeesCodes holding the main code, its description, the default and
        /// holding-check values and NAMCCODE.
        /// </summary>
        private List<modFeesCodes> FillFeesCodes(DataTable vDataTable)
        {
            List<modFeesCodes> lmodFeesCodes = null;
            if (vDataTable.Rows.Count == 0) return null;
            lmodFeesCodes = vDataTable.Rows.Cast<DataRow>()
                     .Select(dr => new modFeesCodes()
                     {
                         
                         CFEESMAINCODE = dr.GetString("CFEESMAINCODE"),
                         CFEESMAINDESCRIPTION = dr.GetString("CFEESMAINDESCRIPTION"),
                         CSETASDEFAULT = dr.GetString("csetasdefault"),
                         CHOLDINGCHECK = dr.GetString("choldingcheck"),
                         NAMCCODE = dr.GetInt32("namccode")
                     }).ToList();

            if (_CurrentUser.IsBranchLogin)
            {
                // Logs "FillFeesCodes", the list type name and the number of fee codes, one per
                // line.
                string str = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lmodFeesCodes.GetType().FullName, lmodFeesCodes.Count);
                 bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, str);
            }
            return lmodFeesCodes;
        }
        /// <summary>
        /// The model goes straight to the data layer and whatever string it returns is passed back
        /// unchanged.
        /// </summary>
        public string SaveCharges(modChargeMaster _ChargeMaster)
        {
            dalChargesMaster objdalChargesMaster = new dalChargesMaster(_CurrentUser);
            return objdalChargesMaster.SaveCharges(_ChargeMaster);
        }
        public Model.Settings.modZipClass getDefaultChargesMaster()
        {
            List<modChargeMaster> lmodChargeMaster = null;
            DataTable dt = new DataTable();
            dalChargesMaster objdalChargesMaster = new dalChargesMaster(_CurrentUser);
            // Default charges use the same mapper, so they carry the same fields as the other
            // charge queries.
            dt = objdalChargesMaster.getDefaultChargesMaster();
            if (dt.Rows.Count > 0) lmodChargeMaster = FillChargesMaster(dt);
            return lmodChargeMaster.Serialize();
        }
        
        public Model.Settings.modZipClass getChargesMasterRpt(modChargeMaster _modChargeMaster)
        {
            List<modChargeMaster> lmodChargeMaster = null;
            DataTable dt = new DataTable();
            dalChargesMaster objdalChargesMaster = new dalChargesMaster(_CurrentUser);
            // The whole model is handed over as the report filter; returned rows map through
            // FillChargesMaster like the other queries.
            dt = objdalChargesMaster.getChargesMasterRpt(_modChargeMaster);
            if (dt.Rows.Count > 0) lmodChargeMaster = FillChargesMaster(dt);
            return lmodChargeMaster.Serialize();
        }

        
    }
}
