/*
 * Serves client-specific fee charges, and the fee code lists used to edit them, through
 * dalClientSpecificCharges. GetClientSpecificCharges maps the charges table to
 * modClientSpecificCharges and zips the list. SetClientSpecificCharges saves one entry and, when
 * the data layer's reply starts with "99", returns the reloaded list. getFeesCode and
 * getFeesMainCode build lookup lists of fee codes and main fee codes, and serialize null when no
 * rows come back. Branch logins get a hit log entry for each list built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DataAccessLayer.Utility;
using Model.Utility;
using Model.Masters;
using Model;
using Model.Helper;
using Model.User;
using System.ServiceModel;
using Model.Settings;

namespace BusinessLogicLayer.Utility
{
    public class bllClientSpecificCharges
    {

        public modUsers CurModUser { get; set; }

        public bllClientSpecificCharges(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass GetClientSpecificCharges()
        {
            var v = new List<modClientSpecificCharges>();
            // The type pattern also fails on a null result, so a null table and an empty table
            // both take the not-found branch; in that case v stays an empty list.
            if (new dalClientSpecificCharges(CurModUser).GetClientSpecificCharges() is DataTable input && input.Rows.Count > 0)
            {
                // NFEESCODE is read as a 64-bit integer and NCHARGES as a decimal; the two charge
                // dates are read with the nullable helper.
                v = input.Rows.Cast<DataRow>().Select(dr => new modClientSpecificCharges
                {
                    CFEESMAINCODE = dr.GetString("CFEESMAINCODE"),
                    CFEESMAINDESCRIPTION = dr.GetString("cfeesmaindescription"),
                    NFEESCODE = dr.GetInt64("NFEESCODE"),
                    CFEESDESCRIPTION = dr.GetString("cfeesdescription"),
                    CDPID = dr.GetString("CDPID"),
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    NCHARGES = dr.GetDecimal("NCHARGES"),
                    DCHARGESTARTDATE = dr.GetNullableDateTime("DCHARGESTARTDATE"),
                    DCHARGEENDDATE = dr.GetNullableDateTime("DCHARGEENDDATE"),
                    CROWID = dr.GetString("CROWID")
                }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    var g = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, v.GetType().FullName, v.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, g);
                }
            }
            else
            {
                ExceptionFormating.SendException("Client Specific Charges Details Does Not Exist.");
            }
            // The zipped list is empty when nothing was found, never null.
            return bllBase.ZipWithSerialization(v);
        }

        public modZipClass SetClientSpecificCharges(modClientSpecificCharges vmodClientSpecificCharges)
        {
            var str = new dalClientSpecificCharges(CurModUser).SetClientSpecificCharges(vmodClientSpecificCharges);
            // Only a reply beginning with "99" leads to a full reload; any other reply reports an
            // error and returns an empty modZipClass.
            if (str.Substring(0, 2) == "99")
                return GetClientSpecificCharges();
            else
            {
                ExceptionFormating.SendException("Client Specific Charges Details Does Not Exist.");
                return new modZipClass();
            }
        }

        public modZipClass getFeesCode()
        {
            List<modClientSpecificChargesFees> vFeesCode = null;
            DataTable Ds = new DataTable();
            dalClientSpecificCharges oClientSpecificCharges = new dalClientSpecificCharges(CurModUser);
            // The empty DataTable created above is replaced by the data layer's table; when that
            // table has no rows, vFeesCode stays null and null is serialized.
            Ds = oClientSpecificCharges.getFeesCode();
            if (Ds.Rows.Count > 0)
                vFeesCode = FillFeesCodes(Ds);

            return Serialization.Server.Serialize(vFeesCode);
        }

        public modZipClass getFeesMainCode()
        {
            List<modClientSpecificChargesMainfees> vFeesMainCode = null;
            DataTable Ds = new DataTable();
            dalClientSpecificCharges oClientSpecificCharges = new dalClientSpecificCharges(CurModUser);
            // Same pattern as getFeesCode: no rows means a serialized null rather than an empty
            // list.
            Ds = oClientSpecificCharges.getFeesMainCode();
            if (Ds.Rows.Count > 0)
                vFeesMainCode = FillFeesMainCodes(Ds);

            return Serialization.Server.Serialize(vFeesMainCode);
        }

        /// <summary>
        /// Returns null for a table without rows; otherwise one entry per row with fee code and
        /// description, in table order.
        /// </summary>
        private List<modClientSpecificChargesFees> FillFeesCodes(DataTable vDataTable)
        {
            List<modClientSpecificChargesFees> vList = null;
            if (vDataTable.Rows.Count == 0)
                return null;
            else
            {
                vList = vDataTable.Rows.Cast<DataRow>().Select(dr => new modClientSpecificChargesFees
                {
                    CFEESDESCRIPTION = dr.GetString("CFEESDESCRIPTION"),
                    NFEESCODE = dr.GetInt64("NFEESCODE"),
                }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    var g = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vList.GetType().FullName, vList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, g);
                }

                return vList;
            }
        }

        /// <summary>
        /// Returns null for a table without rows; otherwise one main-code and description pair per
        /// row, in table order.
        /// </summary>
        private List<modClientSpecificChargesMainfees> FillFeesMainCodes(DataTable vDataTable)
        {
            List<modClientSpecificChargesMainfees> vList = null;
            if (vDataTable.Rows.Count == 0)
                return null;
            else
            {
                vList = vDataTable.Rows.Cast<DataRow>().Select(dr => new modClientSpecificChargesMainfees
                {
                    CFEESMAINCODE = dr.GetString("CFEESMAINCODE"),
                    CFEESMAINDESCRIPTION = dr.GetString("CFEESMAINDESCRIPTION"),
                }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    var g = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vList.GetType().FullName, vList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, g);
                }

                return vList;
            }
        }

    }
}
