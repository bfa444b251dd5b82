/*
 * Loads and updates the single company-parameter record for the user in CurModUser.
 * getCompanyParameter reads a DataTable from dalCompanyParameter. FillCompanyParameter maps its
 * rows to modCompanyParameter objects and keeps only the first, and the result is zipped with
 * bllBase.ZipWithSerialization for the caller. UpdateCompanyParameter passes a whole parameter
 * object to the data-access class and returns its status string without inspecting it. Both paths
 * build a new dalCompanyParameter from CurModUser on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using DataAccessLayer;
using System.Data.SqlClient;
using System.Data;
using System.Reflection;
using DataAccessLayer.Utility;
using Model.User;
using Model.Settings;

namespace BusinessLogicLayer.Utility
{
    public class bllCompanyParameter
    {
        Model.User.modUsers _CurModUser;


        /// <summary>
        /// The user given here builds every data-access object and, through IsBranchLogin and
        /// LoginName, drives branch hit logging, so it must not be null before a fetch.
        /// </summary>
        public bllCompanyParameter(modUsers user)
        {
            CurModUser = user;
        }


        public Model.User.modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        #region "UpdateCompanyParameter Method"
        /// <summary>
        /// Sends the whole object to the data-access update, so every field it carries is passed
        /// along; the returned string comes back unchanged, with no HasError check in this layer.
        /// </summary>
        public string UpdateCompanyParameter(Model.User.modCompanyParameter vmodCompanyParameter)
        {
            dalCompanyParameter dalOBJ = new dalCompanyParameter(CurModUser);
            string strResult = dalOBJ.UpdateCompanyParameter(vmodCompanyParameter);

            return strResult;
        }

        #endregion

        #region "getCompanyParameter Method"
        public Model.Settings.modZipClass getCompanyParameter()
        {
            Model.User.modCompanyParameter vmodCompanyParameter = null;
            DataTable dt;
            dalCompanyParameter dalOBJ = new dalCompanyParameter(CurModUser);
            dt = dalOBJ.getCompanyParameter();

            // Three outcomes: a null table calls SendMessage with a not-found text, an empty table
            // leaves the parameter null, and a table with rows is mapped; in the first two cases,
            // if nothing throws, null is what gets zipped below.
            if (dt == null)
                Model.ExceptionFormating.SendMessage("Record not Found");
            else if (dt.Rows.Count == 0)
                bllBase.ZipWithSerialization(vmodCompanyParameter);
            else
            {
                vmodCompanyParameter = FillCompanyParameter(dt);
            }
            // The zip is built here for every branch, so a caller receiving it must handle a
            // serialized null as well as a filled object.
            return bllBase.ZipWithSerialization(vmodCompanyParameter);

        }
        #endregion

        #region "FillCompanyParameter"
        /// <summary>
        /// Fill company parameter
        /// </summary>
        /// <param name="vDataTable"></param>
        /// <returns></returns>
        Model.User.modCompanyParameter FillCompanyParameter(DataTable vDataTable)
        {
            List<modCompanyParameter> lstmodCompanyParameter = null;

            // Every row is mapped, not just the first, and each property uses a typed accessor
            // that matches it: 64-bit reads for the reverification amounts and
            // NSERVICEACCOUNTINGCODE, a double for NROUNDOFF, 32-bit reads for the other N fields
            // and strings for the C fields.
            lstmodCompanyParameter = (from dr in vDataTable.Rows.Cast<DataRow>()
                                      select new modCompanyParameter()
                                       {
                                           // Column strings are not always the property names:
                                           // CISPRINTVOUCHER reads cisprintvouchers and
                                           // CINVOICENOPREFIX reads Cinvoicenumberprefix. The
                                           // three FTP fields use GetStringWithoutTrim instead of
                                           // GetString. A schema change must therefore edit these
                                           // strings and accessors, not only the property names.
                                           NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                                           CLDCONNECTIONSTRING = dr.GetString("CLDCONNECTIONSTRING"),
                                           N801REVERIFICATIONAMOUNT = dr.GetInt64("N801REVERIFICATIONAMOUNT"),
                                           N904REVERIFICATIONAMOUNT = dr.GetInt64("N904REVERIFICATIONAMOUNT"),
                                           N906REVERIFICATIONAMOUNT = dr.GetInt64("N906REVERIFICATIONAMOUNT"),
                                           N907REVERIFICATIONAMOUNT = dr.GetInt64("N907REVERIFICATIONAMOUNT"),
                                           N925REVERIFICATIONAMOUNT = dr.GetInt64("N925REVERIFICATIONAMOUNT"),
                                           NINTERNETTRNID = dr.GetInt32("NINTERNETTRNID"),
                                           NINTERNETINSTID = dr.GetInt32("NINTERNETINSTID"),
                                           CSTONNET = dr.GetString("CSTONNET"),
                                           CBILLLDBAL = dr.GetString("CBILLLDBAL"),
                                           NDORMANTDAYS = dr.GetInt32("NDORMANTDAYS"),
                                           CPRINTBRFAM = dr.GetString("CPRINTBRFAM"),
                                           NADVANCEAMOUNT = dr.GetInt32("NADVANCEAMOUNT"),
                                           NTOPMARGIN = dr.GetInt32("NTOPMARGIN"),
                                           CCHGUNIPLEDGE = dr.GetString("CCHGUNIPLEDGE"),
                                           CDETAILEDSEARCH = dr.GetString("CDETAILEDSEARCH"),
                                           CSHOWZEROOPENING = dr.GetString("CSHOWZEROOPENING"),
                                           NROUNDOFF = dr.GetDouble("NROUNDOFF"),
                                           CUSEDIGITALIMPORT = dr.GetString("CUSEDIGITALIMPORT"),
                                           CDIGICERTIFICATE = dr.GetString("CDIGICERTIFICATE"),
                                           CSHOWCLOSING = dr.GetString("CSHOWCLOSING"),
                                           CSHOWRUNDATE = dr.GetString("CSHOWRUNDATE"),
                                           NDOSTOPMARGIN = dr.GetInt32("NDOSTOPMARGIN"),
                                           CHOLIDAYCHECK = dr.GetString("CHOLIDAYCHECK"),
                                           CINCLUDESPAN = dr.GetString("CINCLUDESPAN"),
                                           CCHECKSLIPISSUE = dr.GetString("CCHECKSLIPISSUE"),
                                           CALLOWCLIENTDEMATEDIT = dr.GetString("CALLOWCLIENTDEMATEDIT"),
                                           CLDFIRMNUMBER = dr.GetString("CLDFIRMNUMBER"),
                                           NDEFAULTBILLINGFREQUENCY = dr.GetInt32("NDEFAULTBILLINGFREQUENCY"),
                                           NDIGITALPASSWORD = dr.GetInt32("NDIGITALPASSWORD"),
                                           CEXCLUDEAMC = dr.GetString("CEXCLUDEAMC"),
                                           CLDJVINDIVIDUAL = dr.GetString("CLDJVINDIVIDUAL"),
                                           CUSEINSTEXTENTION = dr.GetString("CUSEINSTEXTENTION"),
                                           CYEARLYFIXEDPRORATA = dr.GetString("CYEARLYFIXEDPRORATA"),
                                           CFINPOSTINGONBILLDATE = dr.GetString("CFINPOSTINGONBILLDATE"),
                                           CALLOWMULTILOGIN = dr.GetString("CALLOWMULTILOGIN"),
                                           NAMCPOSTINGDATE = dr.GetInt32("NAMCPOSTINGDATE"),
                                           CCHECKFREEZE = dr.GetString("CCHECKFREEZE"),
                                           CCHECKPLEDGESLIP = dr.GetString("CCHECKPLEDGESLIP"),
                                           CCHECKHOLDNEWAC = dr.GetString("CCHECKHOLDNEWAC"),
                                           CFTPPATH = dr.GetStringWithoutTrim("CFTPPATH"),
                                           CFTPUSERID = dr.GetStringWithoutTrim("CFTPUSERID"),
                                           CFTPPWD = dr.GetStringWithoutTrim("CFTPPWD"),
                                           CUSINGCCMSOFTWARE = dr.GetString("CUSINGCCMSOFTWARE"),
                                           N908REVERIFICATIONAMOUNT = dr.GetInt64("N908REVERIFICATIONAMOUNT"),
                                           CYEARLYPRORATACURRENTMONTH = dr.GetString("CYEARLYPRORATACURRENTMONTH"),
                                           CCHARGEAMCFORCLOSEDCLIENT = dr.GetString("CCHARGEAMCFORCLOSEDCLIENT"),
                                           CUPDATELDBENEFICIARYSTOCK = dr.GetString("CUPDATELDBENEFICIARYSTOCK"),
                                           CUPDATELDPOASTOCK = dr.GetString("CUPDATELDPOASTOCK"),
                                           CAUTOGENERATESLIPBOOKNO = dr.GetString("CAUTOGENERATESLIPBOOKNO"),
                                           CISVERIFYSLIPBOOK = dr.GetString("CISVERIFYSLIPBOOK"),
                                           CPLEDGESETUPCHGONCONFIRMATION = dr.GetString("CPLEDGESETUPCHGONCONFIRMATION"),
                                           CISPRINTVOUCHER = dr.GetString("cisprintvouchers"),
                                           CISCOMMONGSTINVOICENUMBER = dr.GetString("ciscommongstinvoicenumber"),
                                           NSERVICEACCOUNTINGCODE = dr.GetInt64("NSERVICEACCOUNTINGCODE"),
                                           CSERVICEACCOUNTINGDESCRIPTION = dr.GetString("Cserviceaccountingdescription"),
                                           CINVOICENOPREFIX = dr.GetString("Cinvoicenumberprefix"),
                                           CISAUTOSERIES = dr.GetString("CISAUTOSERIES"),
                                           CEXCLUDEPENDINGAMCPOSTING = dr.GetString("CEXCLUDEPENDINGAMCPOSTING"),
                                           CINCLUDEZEROBILLINVOICENO = dr.GetString("CINCLUDEZEROBILLINVOICENO"),
                                           CIGNOREBSDACHECK = dr.GetString("CIGNOREBSDACHECK"),
                                       }).ToList<modCompanyParameter>();

            // Logging happens after mapping, so the count is the number of rows mapped, which can
            // exceed one although only one object is returned; a two-row table logs 2 and returns
            // the first row.
            if (CurModUser.IsBranchLogin)
            {
                // Argument 0 is Environment.NewLine and acts as the separator, so the entry is the
                // method name, the list's full type name and its count on three lines.
                string logHistory = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstmodCompanyParameter.GetType().FullName, lstmodCompanyParameter.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, logHistory);
            }

            // Only the first mapped row is returned, so with several rows the rest are dropped; an
            // empty list yields null, which the caller then zips.
            if (lstmodCompanyParameter != null && lstmodCompanyParameter.Count > 0)
                return lstmodCompanyParameter.ElementAt(0);
            else
                return null;
        }
        #endregion

    }
}
