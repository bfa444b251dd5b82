/*
 * Builds demat rejection letter data: client rows come from dalDematRejection, are mapped to
 * modDematRejection objects with a per-client running INDEX, and then get address fields from a
 * second query filtered on the same BOIDs. getDematRejection packs the result, plus pending
 * details for the Torvoza report type, into a zipped ListContainer, while
 * getDematRejectionXtraReport returns the same list in a dictionary. ApplyIndex keeps its
 * numbering in instance fields, so numbering continues across fills on one instance.
 * FillDematRejectionDetails separately picks one client's rows by BOID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using System.Data;
using DataAccessLayer;
using Model.User;
using Model.MainReports.Letters;
using Model.Settings;
using DataAccessLayer.MainReports.Letters;

namespace BusinessLogicLayer.MainReports.Letters
{
    /// <summary>
    /// Instances carry numbering state in the fields below, so INDEX values depend on every earlier
    /// call to FillDematRejection on the same object.
    /// </summary>
    public sealed class bllDematRejection
    {
        #region Property

        public modUsers CurModUser { get; set; }
        /// <summary>
        /// Last BOID seen by ApplyIndex and the index it returned; comparing against them lets
        /// consecutive rows of one client share an index.
        /// </summary>
        private string _OldBOID;
        private int _OldIndex;
        /// <summary>
        /// Next index to hand out; it starts at 1 and is never reset, so a second fill on the same
        /// instance starts where the first stopped.
        /// </summary>
        private int _CurrentIndex = 1;

        #endregion Property

        public bllDematRejection(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Gets Demat Rejection Details
        /// </summary>
        /// <param name="vDematRejectionParam">Demat Rejection Parameter</param>
        /// <returns>ZIP cotaining Demat Rejection Details</returns>
        public modZipClass getDematRejection(DematRejectionParam vDematRejectionParam)
        {
            ListContainer vListContainer = new ListContainer();

            List<modDematRejection> _listDematRejection = new List<modDematRejection>();
            // Rejection rows for the parameter; everything below reads from this one table,
            // including the Torvoza pending details.
            DataTable dataTblDematRejection = new dalDematRejection(CurModUser).getDematRejection(vDematRejectionParam);
            dataTblDematRejection.TableName = "tblDematRejection";
            if (dataTblDematRejection.Rows.Count > 0)
            {
                _listDematRejection = FillDematRejection(dataTblDematRejection);

                #region GetAddress Details
                // Builds an OR filter over client BOIDs, doubling single quotes; rows A and B give
                // "CCLIENTBOID = 'A' OR CCLIENTBOID = 'B' OR ", and a BOID repeated over rows
                // repeats its term.
                string cBOID = string.Empty;
                foreach (DataRow dr in dataTblDematRejection.Rows)
                {
                    cBOID += string.Format("CCLIENTBOID = '{0}' OR ", Convert.ToString(dr["CBOID"]).Replace("'", "''"));
                }

                if (!string.IsNullOrWhiteSpace(cBOID))
                {
                    // Drops the trailing " OR " (four characters) so the filter ends on a complete
                    // comparison.
                    cBOID = cBOID.Substring(0, cBOID.Length - 4);
                    DataTable dataTblDmtPndgAdd = new dalDematRejection(CurModUser).getClientAddressDetails(cBOID);
                    if (dataTblDmtPndgAdd.Rows.Count > 0)
                    {
                        // Overwrites address fields of each item whose CBOID matches a BOID in the
                        // address table; items without a match keep the values mapped by
                        // FillDematRejection.
                        _listDematRejection.ForEach(p => MergeData(dataTblDmtPndgAdd, p));
                    }
                }
                #endregion GetAddress Details

                vListContainer.AddCollection(_listDematRejection);
                // Only the Torvoza layout gets a second collection, built by bllDematPending from
                // the same rejection table.
                if (vDematRejectionParam.ReportType1 == ReportType1.Torvoza)
                {
                    var vbllDematPending = new bllDematPending(CurModUser);
                    vListContainer.AddCollection(vbllDematPending.FillDematPendingDetail(dataTblDematRejection));
                }
            }
            // An empty table still yields a zip with an empty container after the message is sent.
            if ((dataTblDematRejection != null) && (dataTblDematRejection.Rows.Count == 0)) ExceptionFormating.SendMessage("Demat Rejection Details Does Not Exist.");
            return bllBase.ZipWithSerialization(vListContainer);
        }
        /// <summary>
        /// Same query and address merge as getDematRejection, but returns the list under the key
        /// "DematRejection" with no Torvoza details and no zipping.
        /// </summary>
        public Dictionary<string, object> getDematRejectionXtraReport(DematRejectionParam vDematRejectionParam)
        {
            Dictionary<string, object> vDicOut = new Dictionary<string, object>();
            List<modDematRejection> _listDematRejection = new List<modDematRejection>();
            DataTable dataTblDematRejection = new dalDematRejection(CurModUser).getDematRejection(vDematRejectionParam);
            dataTblDematRejection.TableName = "tblDematRejection";
            if (dataTblDematRejection.Rows.Count > 0)
            {
                _listDematRejection = FillDematRejection(dataTblDematRejection);

                #region GetAddress Details
                string cBOID = string.Empty;
                foreach (DataRow dr in dataTblDematRejection.Rows)
                {
                    cBOID += string.Format("CCLIENTBOID = '{0}' OR ", Convert.ToString(dr["CBOID"]).Replace("'", "''"));
                }

                if (!string.IsNullOrWhiteSpace(cBOID))
                {
                    cBOID = cBOID.Substring(0, cBOID.Length - 4);
                    DataTable dataTblDmtPndgAdd = new dalDematRejection(CurModUser).getClientAddressDetails(cBOID);
                    if (dataTblDmtPndgAdd.Rows.Count > 0)
                    {
                        _listDematRejection.ForEach(p => MergeData(dataTblDmtPndgAdd, p));
                    }
                }
                #endregion GetAddress Details


            }
            // The message is sent when the table was empty or mapping produced nothing, yet the
            // key is still added with that list.
            if ((_listDematRejection == null) || (_listDematRejection.Count == 0)) ExceptionFormating.SendMessage("Record not found");
            vDicOut.Add("DematRejection", _listDematRejection);
            return vDicOut;
        }
        /// <summary>
        /// Gives consecutive rows of one BOID the same number and each change of BOID the next one;
        /// BOIDs A, A, B, A give 1, 1, 2, 3, because only the previous BOID is compared, not all
        /// earlier ones.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID) return _OldIndex;
            else
            {
                _OldBOID = currentBOID;
                _OldIndex = _OldIndex + 1;
                return _CurrentIndex++;
            }
        }
        public List<modDematRejection> FillDematRejection(DataTable vDataTable)
        {
            List<modDematRejection> vList = null;
            try
            {
                // Returns null, not an empty list, for a table without rows.
                if (vDataTable.Rows.Count == 0) return null;
                // Columns tested with Columns.Contains are optional and fall back to null, 0 or
                // ""; CADDRESS joins the four address lines and pin code with spaces only when
                // CCLIENTADDRESS1 exists, while the other columns must be present.
                vList = vDataTable.Rows.Cast<DataRow>().Select
                    (dr => new modDematRejection
                    {
                        INDEX = ApplyIndex(dr.GetString("CBOID")),
                        CDRNNO = dr.GetString("NDRNNO"),
                        CDRFNO = dr.GetString("NDRFNO"),
                        CBOID = dr.GetString("CBOID"),
                        CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                        CISINCODE = dr.GetString("CISINCODE"),
                        CISINNAME = dr.GetString("CISINNAME"),
                        DSETUPDATE = dr.GetNullableDateTime("DSETUPDATE"),
                        DCLOSEDATE = vDataTable.Columns.Contains("DCLOSEDATE") ? dr.GetNullableDateTime("DCLOSEDATE") : null,
                        NREQUESTEDQUANTITY = vDataTable.Columns.Contains("NREQUESTEDQUANTITY") ? dr.GetNullableInt32("NREQUESTEDQUANTITY") : 0,
                        NACCEPTEDQUANTITY = vDataTable.Columns.Contains("NACCEPTEDQUANTITY") ? dr.GetNullableInt32("NACCEPTEDQUANTITY") : 0,
                        NREJECTEDQUANTITY = vDataTable.Columns.Contains("NREJECTEDQUANTITY") ? dr.GetNullableInt32("NREJECTEDQUANTITY") : 0,

                        CREJECTIONREASON = vDataTable.Columns.Contains("CREJECTIONREASON") ? dr.GetString("CREJECTIONREASON") : "",
                        CREMARKS = vDataTable.Columns.Contains("CREMARKS") ? dr.GetString("CREMARKS") : "",
                        CSTATUS = vDataTable.Columns.Contains("CSTATUS") ? dr.GetString("CSTATUS") : "",

                        CRTACODE = vDataTable.Columns.Contains("CRTACODE") ? dr.GetString("CRTACODE") : "",
                        CRTANAME = vDataTable.Columns.Contains("CRTANAME") ? dr.GetString("CRTANAME") : "",
                        CBRANCHNAME = vDataTable.Columns.Contains("CBRANCHNAME") ? dr.GetString("CBRANCHNAME") : "",
                        CADDRESS1 = vDataTable.Columns.Contains("CCLIENTADDRESS1") ? dr.GetString("CCLIENTADDRESS1") : "",
                        CADDRESS2 = vDataTable.Columns.Contains("CCLIENTADDRESS2") ? dr.GetString("CCLIENTADDRESS2") : "",
                        CADDRESS3 = vDataTable.Columns.Contains("CCLIENTADDRESS3") ? dr.GetString("CCLIENTADDRESS3") : "",
                        CCITY = vDataTable.Columns.Contains("CCLIENTADDRESS4") ? dr.GetString("CCLIENTADDRESS4") : "",
                        CPINCODE = vDataTable.Columns.Contains("CCLIENTPINCODE") ? dr.GetString("CCLIENTPINCODE") : "",
                        CMOBILENUMBER = vDataTable.Columns.Contains("cclientmobileno") ? dr.GetString("cclientmobileno") : "",
                        CACCOUNTCODE = dr.GetString("CBOID"),
                        CEMAILADDRESS = dr.GetString("CEMAILADDRESS"),
                        CITPANNUMBER = dr.GetString("CITPANNUMBER"),
                        DDATEOFBIRTH = dr.GetDateTime("DDATEOFBIRTH"),
                        CADDRESS = vDataTable.Columns.Contains("CCLIENTADDRESS1") ? dr.GetString("CCLIENTADDRESS1") + " " + dr.GetString("CCLIENTADDRESS2") + " " + dr.GetString("CCLIENTADDRESS3") +
                                                    " " + dr.GetString("CCLIENTADDRESS4") + " " + dr.GetString("CCLIENTPINCODE") : "",
                    }).ToList();

                // Branch logins log the method name, list type and row count for each fill.
                if (CurModUser.IsBranchLogin)
                {
                    var message = $"{Environment.NewLine}{System.Reflection.MethodBase.GetCurrentMethod().Name}{Environment.NewLine}{vList.GetType().FullName}{Environment.NewLine}{vList.Count}";
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, message);
                }
            }
            catch (Exception vex)
            {
                // Mapping errors are passed to SendMessage, and vList is then returned as it
                // stood, which can be null.
                ExceptionFormating.SendMessage(vex.Message);
            }
            return vList;
        }
        /// <summary>
        /// Returns one client's rejection lines ordered by DRN number as strings, or null when the
        /// table is null, empty or has no row whose BOID column equals the given BOID.
        /// </summary>
        public List<modDematRejectionX> FillDematRejectionDetails(DataTable vDataTable, string BOID)
        {
            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0) return null;

                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("BOID") == BOID))
                {
                    List<modDematRejectionX> vList = null;
                    // The Any check above comes first because CopyToDataTable throws on an empty
                    // sequence.
                    DataTable dtDematRej = vDataTable.AsEnumerable().Where(p => p.Field<string>("BOID") == BOID).CopyToDataTable();
                    // Here NREQUESTEDQUANTITY is read as a required Int32, unlike the nullable
                    // read in FillDematRejection.
                    vList = dtDematRej.Rows.Cast<DataRow>().Select(dr => new modDematRejectionX
                        {
                            CDRNNO = dr.GetString("NDRNNO"),
                            CISINCODE = dr.GetString("CISINCODE"),
                            CISINNAME = dr.GetString("CISINNAME"),
                            NREQUESTEDQUANTITY = dr.GetInt32("NREQUESTEDQUANTITY"),
                            DSETUPDATE = dr.GetNullableDateTime("DSETUPDATE")
                        }).ToList().OrderBy(p => p.CDRNNO).ToList();

                    return vList;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies address data from rows whose BOID equals the item's CBOID into that item; any
        /// error is sent as a message instead of stopping the ForEach in the callers.
        /// </summary>
        private void MergeData(DataTable vDataTable, modDematRejection _DematRejection)
        {
            try
            {
                var dtclientdetails = vDataTable.Clone();
                // The Any check keeps CopyToDataTable from running on no rows, which would throw.
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("BOID") == _DematRejection.CBOID))
                {
                    dtclientdetails = vDataTable.AsEnumerable().Where(p => _DematRejection.CBOID != null && p.Field<string>("BOID") == _DematRejection.CBOID).CopyToDataTable();
                    // Each matching row is applied in turn, so with duplicates the last row's
                    // address wins.
                    dtclientdetails.AsEnumerable().ToList().ForEach(p => FillData(_DematRejection, p));
                }
            }
            catch (Exception ex)
            {
                ExceptionFormating.SendMessage(ex.Message);
            }
        }
        /// <summary>
        /// Sets the four address parts and pin code but leaves the combined CADDRESS built during
        /// mapping unchanged.
        /// </summary>
        private void FillData(modDematRejection modDematrejection, DataRow dr)
        {
            if (dr != null)
            {
                modDematrejection.CADDRESS1 = dr.GetString("CCLIENTADDRESS1");
                modDematrejection.CADDRESS2 = dr.GetString("CCLIENTADDRESS2");
                modDematrejection.CADDRESS3 = dr.GetString("CCLIENTADDRESS3");
                modDematrejection.CCITY = dr.GetString("CCLIENTADDRESS4");
                modDematrejection.CPINCODE = dr.GetString("CCLIENTPINCODE");
            }
        }
    }
}
