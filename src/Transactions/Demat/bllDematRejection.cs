/*
 * Reads demat rejection data through dalDematRejection, either the rejection report rows for a
 * filter model or the saved rejection records, maps them into model lists, and zips them with
 * bllBase.ZipWithSerialization. It also saves rejection data from a file name and action,
 * returning the data layer's result string without its first two characters. The methods share
 * only CurModUser. Its IsBranchLogin and LoginName control the branch hit-log line written after a
 * list is built.
 */
namespace BusinessLogicLayer.Transactions.Demat
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using DataAccessLayer.Transactions.Demat;
    using Model;
    using Model.MainReports.Letters;
    using Model.Settings;
    using Model.Transactions.Demat;
    using Model.User;

    /// <summary>
    /// Handles the business logic for demat rejection report lookups, saved rejection records and
    /// rejection saves for one logged-in user.
    /// </summary>
    public sealed class bllDematRejection
    {
        /// <summary>
        /// Gets User Context
        /// </summary>
        public modUsers CurModUser { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="bllDematRejection" /> class.
        /// </summary>
        /// <param name="oUser">Logged in user</param>
        public bllDematRejection(modUsers oUser)
        {
            // The user is passed to every dalDematRejection created here and decides whether
            // branch hit logging happens.
            CurModUser = oUser;
        }

        /// <summary>
        /// Fetches rejection report rows matching the given filter model and returns them zipped
        /// inside a ListContainer.
        /// </summary>
        public modZipClass getDematRejectionDetails(modDematRejectionReport vDematDetails)
        {
            ListContainer vListContainer = new ListContainer();
            // The whole report model is handed to the data layer as the filter.
            DataTable vDataTable = new dalDematRejection(CurModUser).getDematRejectionDetails(vDematDetails);
            if (vDataTable == null)
                ExceptionFormating.SendMessage("Demat rejection details not found");

            if (vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Demat rejection details not found");
            else
            {
                // Only reached when rows exist, so the container holds exactly one list.
                vListContainer.Add(FillDematRejection(vDataTable));                
            }

            return bllBase.ZipWithSerialization(vListContainer);
        }

        /// <summary>
        /// Add or Update Demat Entry
        /// </summary>
        /// <param name="vFileName">Demat Reject Reason File Name</param>
        /// <param name="vAction"></param>
        /// <returns>Has Added Successfully</returns>
        public string SetDematRejection(string vFileName, string vAction)
        {
            dalDematRejection vdalDematRejection = new dalDematRejection(CurModUser);
            // The data layer takes the rejection file name and action and reports the outcome as a
            // string that HasError checks.
            string vResult = vdalDematRejection.SetDematRejection(vFileName, vAction);
            if (ExceptionFormating.HasError(vResult))
                ExceptionFormating.SendException(vResult);
            // Strips the first two characters, as SetDematEntry does. A result shorter than two
            // characters throws ArgumentOutOfRangeException.
            return vResult.Substring(2);
        }

        private List<modDematRejectionReport> FillDematRejection(DataTable vDataTable)
        {
            List<modDematRejectionReport> vModDematRejectionReportList = null;
            if (vDataTable.Rows.Count == 0)
                return null;

            vModDematRejectionReportList = (from DataRow dr in vDataTable.Rows
                                            select new modDematRejectionReport
                                            {
                                                // Column names do not match the property names.
                                                // CDRNNO and CDRFNUMBER come from NDRNNO and NDRFNO,
                                                // NREJECTIONCODE comes from CREJECTIONCODE, and
                                                // NTOTCERT comes from NNOOFCERTIFICATES. Both
                                                // CREMARKS and CREJECTIONREMARK take CREMARKS.
                                                CDRNNO = dr.GetString("NDRNNO"),
                                                CDRFNUMBER = dr.GetString("NDRFNO"),
                                                CBOID = dr.GetString("CBOID"),
                                                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                                CISINCODE = dr.GetString("CISINCODE"),
                                                CISINNAME = dr.GetString("CISINNAME"),
                                                DSETUPDATE = dr.GetDateTime("DSETUPDATE"),
                                                NTOTCERT = dr.GetInt32("NNOOFCERTIFICATES"),
                                                NREQUESTEDQUANTITY = dr.GetInt32("NREQUESTEDQUANTITY"),
                                                NACCEPTEDQUANTITY = dr.GetInt32("NACCEPTEDQUANTITY"),
                                                NREJECTEDQUANTITY = dr.GetInt32("NREJECTEDQUANTITY"),
                                                NREJECTIONCODE = dr.GetInt32("CREJECTIONCODE"),
                                                CREJECTIONREASON = dr.GetString("CREJECTIONREASON"),
                                                CREMARKS = dr.GetString("CREMARKS"),
                                                CREJECTIONREMARK = dr.GetString("CREMARKS"),
                                                CSTATUS = dr.GetString("CSTATUS"),
                                                DCLOSEDATE = dr.GetDateTime("DCLOSEDATE"),
                                                DREMARKDATE = dr.GetNullableDateTime("DENTRYDATE")
                                            }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string vBranchData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vModDematRejectionReportList.GetType().FullName, vModDematRejectionReportList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vBranchData);
            }

            return vModDematRejectionReportList;
        }

        /// <summary>
        /// Fetch saved demat rejection details
        /// </summary>
        /// <returns></returns>
        public modZipClass getDematSavedDetails()
        {
            // Has no filter argument, so what is returned depends on the data layer and the user
            // it was built with.
            DataTable vDataTable = new dalDematRejection(CurModUser).getDematSaveDetails();
            if (vDataTable == null || vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Records not found.");

            List<modDematRejection> vModDematRejectionList = null;
            vModDematRejectionList = (from DataRow dr in vDataTable.Rows
                                      select new modDematRejection
                                      {
                                          // NACCEPTEDQUANTITY is requested minus rejected, read as
                                          // doubles. For example, 100 minus 30 gives 70.
                                          // Convert.ToInt32 rounds a fractional result to the
                                          // nearest integer, with ties going to the even value, so
                                          // 2.5 becomes 2. CCITY comes from Cclientaddress4.
                                          // CBRANCHNAME is empty when that column is absent.
                                          // CADDRESS joins address parts 1 to 4 and the pin code
                                          // with single spaces, or is empty when Cclientaddress1
                                          // is absent.
                                          CDRNNO = dr.GetString("Ndrnnumber"),
                                          CDRFNO = dr.GetString("Cdrfnumber"),
                                          CBOID = dr.GetString("Cclientboid"),
                                          CCLIENTNAME = dr.GetString("Cclientname"),
                                          CISINCODE = dr.GetString("Cisincode"),
                                          CISINNAME = dr.GetString("Cisinname"),
                                          DSETUPDATE = dr.GetNullableDateTime("Dsetupdate"),
                                          NREQUESTEDQUANTITY = dr.GetNullableInt32("Nrequestedqty"),
                                          NREJECTEDQUANTITY = dr.GetNullableInt32("Nrejectedqty"),
                                          NACCEPTEDQUANTITY =Convert.ToInt32( dr.GetDouble("Nrequestedqty")- dr.GetDouble("Nrejectedqty")),
                                          CREJECTIONREASON = dr.GetString("Crejectionreason"),
                                          CREMARKS = dr.GetString("Cremarks"),
                                          CSTATUS = dr.GetString("Cstatus"),
                                          CREJECTIONREMARK = dr.GetString("CREMARKS"),
                                          DREMARKDATE = dr.GetNullableDateTime("DENTRYDATE"),
                                          CBRANCHNAME=vDataTable.Columns.Contains("CBRANCHNAME")? dr.GetString("CBRANCHNAME"):"",
                                          CADDRESS1=dr.GetString("Cclientaddress1"),
                                          CADDRESS2 =dr.GetString("Cclientaddress2"),
                                          CADDRESS3 = dr.GetString("Cclientaddress3"),
                                          CCITY = dr.GetString("Cclientaddress4"),
                                          CPINCODE = dr.GetString("Cclientpincode"),
                                          CMOBILENUMBER = dr.GetString("cclientmobileno"),
                                          CADDRESS = vDataTable.Columns.Contains("Cclientaddress1")? dr.GetString("Cclientaddress1")+" "+dr.GetString("Cclientaddress2")+" "+ dr.GetString("Cclientaddress3")+" "+dr.GetString("Cclientaddress4")+" "+dr.GetString("Cclientpincode"):""

                                      }).ToList();


            // Logs under "getDematSavedDetails" in the same three-line format: method name, list
            // type and count.
            if (CurModUser.IsBranchLogin)
            {
                string vBranchData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vModDematRejectionList.GetType().FullName, vModDematRejectionList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vBranchData);
            }

            return bllBase.ZipWithSerialization(vModDematRejectionList);
        }
    }
}
