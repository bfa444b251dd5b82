/*
 * Gets the lines of one client bill through dalClientWiseBillDetail and turns each row into a
 * modClientWiseBillDetail. The bill number, BO id, start bill date, fee code and client name are
 * copied from the request, so every row shares them. When the fee code is 900, rows whose value is
 * zero are dropped. Branch logins are logged before the list goes to bllBase.ZipWithSerialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using System.Data;
using DataAccessLayer;
using System.Data.OleDb;
using System.Reflection;

namespace BusinessLogicLayer
{
    public class bllClientWiseBillDetail
    {
        public Model.User.modUsers CurModUser { get; set; }

        public bllClientWiseBillDetail(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        public Model.Settings.modZipClass getClientWiseBillDetail(modClientWiseBillDetail vmodClientWiseBillDetail)
        {
            List<modClientWiseBillDetail> listobj = null;
            dalClientWiseBillDetail cobj = new dalClientWiseBillDetail(CurModUser);
            DataTable dt = cobj.getClientWiseBillDetail(vmodClientWiseBillDetail);
            // An empty table is passed to ExceptionFormating.SendMessage rather than
            // SendException.
            if (dt.Rows.Count == 0) ExceptionFormating.SendMessage("No Record Found");
            listobj = (from DataRow dr in dt.Rows
                       select
                           new modClientWiseBillDetail()
                           {
                               // The values taken from the request are the same on every row, so
                               // the fee code test below gives the same answer for each row.
                               NBILLNO = vmodClientWiseBillDetail.NBILLNO,
                               DTRANSACTIONDATE = dr.GetDateTime("Dtransactiondate"),
                               DBILLDATE = dr.GetDateTime("DBILLDATE"),
                               CISINCODE = dr.GetString("Cisincode"),
                               CISINNAME = dr.GetString("Isinname"),
                               CFEESDESCRIPTION = dr.GetString("Cfeesdescription"),
                               CDRCR = dr.GetString("Cdrcr"),
                               NQUANTITY = dr.GetDouble("Nquantity"),
                               NVALUE = dr.GetDouble("Nvalue"),
                               NCHARGES = dr.GetDouble("Ncharges"),
                               NSDLCHARGE = dr.GetDouble("Nsdlcharge"),
                               CBOID = vmodClientWiseBillDetail.CBOID,

                               DSTSRTBILLDATE = vmodClientWiseBillDetail.DSTSRTBILLDATE,
                               NFEESCODE = vmodClientWiseBillDetail.NFEESCODE,
                               CCLIENTNAME = vmodClientWiseBillDetail.CCLIENTNAME
                           }).ToList();

            //FilterBillZeroAmount Related Charged 900
            if (listobj.Any(x => x.NFEESCODE == 900 && x.NVALUE == 0))
            {
                // A row is removed when its value is zero and its fee code is one of 900 through
                // 904. The Any check above needs code 900, so in practice this runs only for 900.
                // For example, with fee code 900 and row values 0, 12.5 and 0, two rows are
                // removed and one stays. With fee code 901, nothing is removed.
                listobj.RemoveAll(x => x.NVALUE == 0 && (
                    !(x.NFEESCODE != 900 &&
                    x.NFEESCODE != 901 &&
                    x.NFEESCODE != 902 &&
                    x.NFEESCODE != 903) ||
                    x.NFEESCODE == 904));
            }

            // The log holds the method name, the list type and the count left after the zero value
            // rows are removed.
            if (CurModUser.IsBranchLogin)
            {
                string sLogDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, listobj.GetType().FullName, listobj.Count());
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sLogDetails);
            }

            return bllBase.ZipWithSerialization(listobj);
        }
    }
}
