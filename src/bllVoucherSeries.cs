/*
 * Returns voucher series together with the branch and bank lookups, and saves a series through
 * dalVoucherSeries. GetVoucherSeries maps each series row to a modVoucherSeries. Along the way it
 * blanks the month for non-monthly series, turns a two-digit month into a short name and drops the
 * bank code when NCORRELATE is zero. It then builds a three-entry list of series, branch codes and
 * bank codes and serializes it without zipping. ConfigurationVoucherSeries passes one record to
 * the data layer and returns the raw status.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataAccessLayer;
using Model;
using Model.Masters;
using Model.Settings;
using Model.User;
using System.ServiceModel;
using DataAccessLayer.Masters;

namespace BusinessLogicLayer
{
    public sealed class bllVoucherSeries
    {
        /// <summary>
        /// Passed to the data-layer and static-data objects created here.
        /// </summary>
        public modUsers CurModUser { get; set; }
        /// <summary>
        /// Set user for this operation
        /// </summary>
        /// <param name="oUser">User</param>
        public bllVoucherSeries(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass GetVoucherSeries()
        {

            var oList = new List<object>();
            List<modVoucherSeries> oVoucherSeries = null;
            var objVoucherSeriesDal = new dalVoucherSeries(CurModUser);
            var dt = objVoucherSeriesDal.VoucherSeries();

            // Both a null table and an empty table leave oVoucherSeries null, which still takes
            // the first slot of the result.
            if (dt != null && dt.Rows.Count > 0)
            {
                oVoucherSeries = new List<modVoucherSeries>();
                oVoucherSeries = (from DataRow dr in dt.Rows
                                  select new modVoucherSeries()
                          {
                              CSERIESCODE = dr.GetString("CSERIESCODE"),
                              CSERIESDESCRIPTION = dr.GetString("CSERIESDESCRIPTION"),
                              CSERIESTAG = dr.GetString("CSERIESTAG"),
                              CSERIESMONTH = (dr.GetString("CSERIESTYPE") == "Monthly" ? dr.GetString("CSERIESMONTH"):" "),
                              CSERIESMONTHNAME = getNMonthName(dr.GetString("CSERIESMONTH")),
                              CSERIESTYPE = dr.GetString("CSERIESTYPE"),
                              DSERIESDATE = dr.GetNullableDateTime("DSERIESDATE"),
                              NLASTSERIESNO = dr.GetInt32("NLASTSERIESNO"),
                              CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                              CBRANCHNAME=dr.GetString("CBRANCHNAME"),
                              CBANKCODE = (dr.GetInt32("NCORRELATE") == 0 ? "" : dr.GetString("CBANKCODE")),
                              CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                              NCORRELATE = dr.GetInt32("NCORRELATE")
                          }).ToList();
            }
            var blstat = new bllStaticData(CurModUser);
            List<modBranchCode> oBranchCode = new List<modBranchCode>();
            oBranchCode = blstat.GetBranchMasterCode();

            List<modBanck> oBankCode = new List<modBanck>();
            oBankCode = blstat.GetBankCode();

            // Order is fixed: series at index 0, branch codes at 1 and bank codes at 2.
            oList.Add(oVoucherSeries);
            oList.Add(oBranchCode);
            oList.Add(oBankCode);

            if (oList == null)
                ExceptionFormating.SendMessage("No records found.");

            return bllBase.SerializationWithoutZip(oList);
        }
        
        /// <summary>
        /// Maps "01" to "12" onto three-letter month names. Anything else, such as "1" without the
        /// leading zero, "13", empty or null, returns null.
        /// </summary>
        private string getNMonthName(string p)
        {
            if (p == "01")
                return "Jan";
            else if (p == "02")
                return "Feb";
            else if (p == "03")
                return "Mar";
            else if (p == "04")
                return "Apr";
            else if (p == "05")
                return "May";
            else if (p == "06")
                return "Jun";
            else if (p == "07")
                return "Jul";
            else if (p == "08")
                return "Aug";
            else if (p == "09")
                return "Sep";
            else if (p == "10")
                return "Oct";
            else if (p == "11")
                return "Nov";
            else if (p == "12")
                return "Dec";
            else return null;
        }

        public string ConfigurationVoucherSeries(modVoucherSeries modVoucherSeries)
        {
            dalVoucherSeries objAddBranchDal = new dalVoucherSeries(CurModUser);
            string result = objAddBranchDal.ConfigVoucherSeries(modVoucherSeries);
            if (ExceptionFormating.HasError(result))
                ExceptionFormating.SendException(result);
            // The full status is returned, leading characters included, after any error has gone
            // to SendException.
            return result;
        }
    }
}
