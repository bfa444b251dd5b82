/*
 * Builds remat and demat rejection report data for the current user. A data-access call returns
 * one row per rejection, and FillRematRejection turns each row into a modRematRejection, numbering
 * the rows by client BOID through ApplyIndex. A second query fetches client addresses for the
 * BOIDs, and MergeData and FillData copy them onto the matching objects. The remat path packs the
 * list into a zipped container, adding word-detail rows for the OldandNewRemat report type; the
 * demat path returns the list in a dictionary. The numbering counters are instance fields, so
 * numbering carries on across calls on the same object.
 */
using System;

using System.Collections.Generic;

using System.Data;

using System.Linq;


using Model;

using Model.MainReports.Letters;

using Model.Settings;

using Model.User;




using DataAccessLayer;


using DataAccessLayer.MainReports.Letters;


namespace BusinessLogicLayer.MainReports.Letters
{
    public class bllRematRejection
    {
        /// <summary>
        /// Row-numbering state for ApplyIndex: _OldBOID is the last BOID seen and _OldIndex is the
        /// number it got, while _CurrentIndex is the next number to hand out; the two counters
        /// start one apart and rise together, so _OldIndex always equals the last number returned.
        /// </summary>
        private string _OldBOID;
        private int _OldIndex;
        private int _CurrentIndex = 1;
        public modUsers CurModUser { get; set; }
        public bllRematRejection(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Fetches the rejection rows, maps them, adds client addresses and zips the container;
        /// with no rows the container stays empty and a does-not-exist message is sent.
        /// </summary>
        public modZipClass getRematRejection(RematRejectionParam vRematRejectionParam)
        {
            ListContainer _container = new ListContainer();
            List<modRematRejection> oRematRejection = new List<modRematRejection>();
            DataTable dtTbl = new dalRematRejection(CurModUser).getRematRejectionDetails(vRematRejectionParam);
            if (dtTbl.Rows.Count > 0)
            {
                oRematRejection = FillRematRejection(dtTbl);
                string ClientBOIDs = string.Empty;
                foreach (DataRow dr in dtTbl.Rows)
                {
                    // Adds one OR clause per row and doubles any single quote in the BOID; for
                    // BOIDs A and B the string becomes CCLIENTBOID = 'A' OR CCLIENTBOID = 'B' OR ,
                    // and a BOID that appears on several rows appears that many times in the
                    // clause.
                    ClientBOIDs += string.Format("CCLIENTBOID = '{0}' OR ", Convert.ToString(dr["CBOID"]).Replace("'", "''"));
                }
                if (!string.IsNullOrWhiteSpace(ClientBOIDs))
                {
                    // Cuts the last four characters, the trailing " OR ", so the example ends at
                    // CCLIENTBOID = 'B'; the string is never blank here because every row adds
                    // text.
                    ClientBOIDs = ClientBOIDs.Substring(0, ClientBOIDs.Length - 4);
                    DataTable dtAdd = new dalRematRejection(CurModUser).getClientAddressDetails(ClientBOIDs);
                    if (dtAdd.Rows.Count > 0)
                    {
                        // Addresses are copied only when the lookup returns rows; otherwise the
                        // address fields keep what FillRematRejection read from the main table.
                        oRematRejection.ForEach(p => MergeData(dtAdd, p));
                    }
                }
                _container.AddCollection(oRematRejection);
                // Word-detail rows, built from the same table, go in as a second collection only
                // for the OldandNewRemat report type.
                if (vRematRejectionParam.ReportType1 == ReportType1.OldandNewRemat)
                {
                    _container.AddCollection(FillRematWordDetail(dtTbl));
                }
            }

            // An empty result set is reported through ExceptionFormating.SendMessage.
            if (dtTbl != null && dtTbl.Rows.Count == 0)
                ExceptionFormating.SendMessage("Remat Rejection Details Does Not Exist.");

            return bllBase.ZipWithSerialization(_container);

        }
        /// <summary>
        /// Follows the same flow as getRematRejection but uses dalDematRejection and adds no word
        /// details; the mapped list is returned in a dictionary under the key "RematRejection".
        /// </summary>
        public Dictionary<string, object> getDematRejectionXtraReport(DematRejectionParam vDematRejectionParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();            
            List<modRematRejection> oRematRejection = new List<modRematRejection>();
            DataTable dtTbl = new dalDematRejection(CurModUser).getDematRejection(vDematRejectionParam);
            dtTbl.TableName = "tblDematRejection";
            if (dtTbl.Rows.Count > 0)
            {
                oRematRejection = FillRematRejection(dtTbl);
                string ClientBOIDs = string.Empty;
                foreach (DataRow dr in dtTbl.Rows)
                {
                    ClientBOIDs += string.Format("CCLIENTBOID = '{0}' OR ", Convert.ToString(dr["CBOID"]).Replace("'", "''"));
                }
                if (!string.IsNullOrWhiteSpace(ClientBOIDs))
                {
                    ClientBOIDs = ClientBOIDs.Substring(0, ClientBOIDs.Length - 4);
                    DataTable dataTblDmtPndgAdd = new dalDematRejection(CurModUser).getClientAddressDetails(ClientBOIDs);
                    if (dataTblDmtPndgAdd.Rows.Count > 0)
                    {
                        oRematRejection.ForEach(p => MergeData(dataTblDmtPndgAdd, p));
                    }
                }
                             
            }           
            // Tests the mapped list rather than the table, so a null list from FillRematRejection
            // is reported as well as an empty result.
            if (oRematRejection == null || oRematRejection.Count == 0)
                ExceptionFormating.SendMessage("Record not found");
            dic.Add("RematRejection",oRematRejection);
            return dic;
        }          
        /// <summary>
        /// Gives consecutive rows with the same BOID the same number and a new number whenever the
        /// BOID changes: on a new object BOIDs A, A, B give 1, 1, 2, but A, B, A give 1, 2, 3, so
        /// rows must arrive grouped by BOID to get one number per client.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID)
                return _OldIndex;
            else
            {
                _OldBOID = currentBOID;
                _OldIndex++;
                // Post-increment returns the current value and keeps the next one for the
                // following new BOID.
                return _CurrentIndex++;
            }
        }
        
        /// <summary>
        /// Maps each row to a modRematRejection and returns null for an empty table; unguarded
        /// columns must exist in every source table, while columns checked with Columns.Contains
        /// fall back to an empty string, 0 or null, which lets both the remat and demat tables use
        /// this mapper.
        /// </summary>
        public List<modRematRejection> FillRematRejection(DataTable vDataTable)
        {
            List<modRematRejection> _RematRejection = null;
            string Data;
            try
            {
                if (vDataTable.Rows.Count == 0)
                    return null;

                _RematRejection = vDataTable.Rows.Cast<DataRow>().Select(dr => new modRematRejection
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
                    CADDRESS =vDataTable.Columns.Contains("CCLIENTADDRESS1") ? dr.GetString("CCLIENTADDRESS1") + " " +
                     dr.GetString("CCLIENTADDRESS2") + " " +
                     dr.GetString("CCLIENTADDRESS3") + " " +
                     dr.GetString("CCLIENTADDRESS4") + " " +
                     dr.GetString("CCLIENTPINCODE"):""

                }).ToList();

                // Branch logins write a hit-log entry of the method name, the list's type name and
                // its item count, one per line.
                if (CurModUser.IsBranchLogin)
                {
                    Data = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _RematRejection.GetType().FullName, _RematRejection.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, Data);
                }
            }
            catch (Exception ex)
            {
                // Any mapping or logging error is passed on by its message, and the method returns
                // whatever was assigned: null if the mapping failed, the list if only logging
                // failed.
                ExceptionFormating.SendMessage(ex.Message);
            }
            return _RematRejection;
        }

         /// <summary>
        /// getting report details for rematrejection
        /// </summary>
        /// <param name="vDataTable">passing datatable</param>
        /// <returns>returning data</returns>
        public List<modRematRejectionX> FillRematRejectionDetails(DataTable vDataTable, string BOID )
        {
            List<modRematRejectionX> oRematRejection = null;


            if (vDataTable != null)
            {

                if (vDataTable.Rows.Count == 0)
                    return null;
                // The Any check comes first because CopyToDataTable throws on an empty sequence;
                // when no row matches the BOID the method returns null.
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("BOID") == BOID))
                {

                    oRematRejection = null;
                    // Keeps only rows whose BOID column equals the argument; the list is then
                    // sorted by CDRNNO as text, so "10" sorts before "9".
                    DataTable OrderByResult = vDataTable.AsEnumerable().Where(p => p.Field<string>("BOID") == BOID).CopyToDataTable();
                    oRematRejection = OrderByResult.Rows.Cast<DataRow>().Select(dr => new modRematRejectionX()
                    {
                        CDRNNO = dr.GetString("NDRNNO"),
                        CISINCODE = dr.GetString("CISINCODE"),
                        CISINNAME = dr.GetString("CISINNAME"),
                        NREQUESTEDQUANTITY = dr.GetInt32("NREQUESTEDQUANTITY"),
                        DSETUPDATE = dr.GetNullableDateTime("DSETUPDATE")
                    }).ToList().OrderBy(p => p.CDRNNO).ToList();

                    return oRematRejection;
                }
            }
            return null;
        }
        /// <summary>
        /// Copies the address of every lookup row whose BOID equals the item's CBOID onto the item,
        /// so when several rows match the last one wins; errors are passed on by message and can
        /// leave the item not updated.
        /// </summary>
        private void MergeData(DataTable vDataTable, modRematRejection _RematRejection)
        {
            DataTable _dt = null;
            try
            {
                 _dt = vDataTable.Clone();
                // Checked first because CopyToDataTable throws when no rows match.
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("BOID") == _RematRejection.CBOID))
                {
                    _dt = vDataTable.AsEnumerable().Where(p => p.Field<string>("BOID") == _RematRejection.CBOID && _RematRejection.CBOID != null).CopyToDataTable();
                    _dt.AsEnumerable().ToList().ForEach(p => FillData(_RematRejection, p));
                }
            }
            catch (Exception ex)
            {
                ExceptionFormating.SendMessage(ex.Message);
            }
        }
        /// <summary>
        /// Overwrites only the separate address fields, and CCITY takes the fourth address line;
        /// the combined CADDRESS built in FillRematRejection and CMOBILENUMBER keep their earlier
        /// values.
        /// </summary>
        private void FillData(modRematRejection modRematrejection, DataRow dr)
        {
            if (dr != null)
            {
                modRematrejection.CADDRESS1 = dr.GetString("CCLIENTADDRESS1");
                modRematrejection.CADDRESS2 = dr.GetString("CCLIENTADDRESS2");
                modRematrejection.CADDRESS3 = dr.GetString("CCLIENTADDRESS3");
                modRematrejection.CCITY = dr.GetString("CCLIENTADDRESS4");
                modRematrejection.CPINCODE = dr.GetString("CCLIENTPINCODE");
            }
        }

        /// <summary>
        /// Maps each row to the shorter modRematWordDetail; unlike FillRematRejection it reads
        /// DSETUPDATE, NREQUESTEDQUANTITY and CSTATUS without checks, so those columns must exist
        /// and be non-null-readable, and only CRTACODE falls back to an empty string. Logging and
        /// error handling match FillRematRejection.
        /// </summary>
        public List<modRematWordDetail> FillRematWordDetail(DataTable vDataTable)
        {
            List<modRematWordDetail> _RematWordDetail = null;
            string Data;
            try
            {
                if (vDataTable.Rows.Count == 0)
                    return null;

                _RematWordDetail = vDataTable.Rows.Cast<DataRow>().Select(dr => new modRematWordDetail
                {
                    CDRNNO = dr.GetString("NDRNNO"),
                    CDRFNO = dr.GetString("NDRFNO"),
                    CBOID = dr.GetString("CBOID"),
                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                    DSETUPDATE =  dr.GetDateTime("DSETUPDATE"),
                    NREQUESTEDQUANTITY = dr.GetInt32("NREQUESTEDQUANTITY"),
                    CSTATUS = dr.GetString("CSTATUS"),
                    CRTACODE = vDataTable.Columns.Contains("CRTACODE") ? dr.GetString("CRTACODE") : ""
                }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    Data = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _RematWordDetail.GetType().FullName, _RematWordDetail.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, Data);
                }
            }
            catch (Exception ex)
            {
                ExceptionFormating.SendMessage(ex.Message);
            }
            return _RematWordDetail;
        }
    }
}
