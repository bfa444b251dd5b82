/*
 * Builds the remat request RTA report rows from a DataTable returned by dalRematRequestRTA.
 * getRematRequestRTA packs them into a ListContainer that is serialized and zipped, and
 * getRematRequestRTAXtraReport puts them in a dictionary for the Xtra report. Both call
 * FillRematRequestRTA, which maps each row to a modRematRequestRTA and numbers it through
 * ApplyIndex. ApplyIndex keeps its counters in instance fields, so numbering continues across
 * fills made on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Model;
using Model.Settings;
using Serialization;
using Model.User;
using Model.MainReports.Letters;
using Model.Masters;

using DataAccessLayer.MainReports.Letters;

namespace BusinessLogicLayer.MainReports.Letters
{
    public sealed class bllRematRequestRTA
    {
        public modUsers CurModUser { get; set; }
        /// <summary>
        /// These fields track the last client BOID seen, the number given to it and the next number
        /// to hand out. _CurrentIndex starts at 1, so the first BOID gets 1.
        /// </summary>
        private string _OldBOID;
        private Int32 _CurrentIndex = 1;
        private Int32 _OldIndex;

        public bllRematRequestRTA(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// Get RematRequestRTA Report details
        /// </summary>
        /// <param name="vRematRequestRTAParam"></param>
        /// <returns></returns>
        public modZipClass getRematRequestRTA(RematRequestRTAParam vRematRequestRTAParam)
        {
            #region < << Method Level Variable Declaration >>

            ListContainer oListContainer = new ListContainer();
            List<modRematRequestRTA> RematRequestRTA = new List<modRematRequestRTA>();
            #endregion

            dalRematRequestRTA obal = new dalRematRequestRTA(CurModUser);

            DataTable dtRematRequest = obal.getRematRequestRTA(vRematRequestRTAParam);
            dtRematRequest.TableName = "tblClientDetails";
            // Rows are mapped and added to the container only when the query returned some. An
            // empty result adds nothing, and the message below is sent instead.
            if (dtRematRequest.Rows.Count > 0)
            {
                RematRequestRTA = FillRematRequestRTA(dtRematRequest);
                oListContainer.AddCollection(RematRequestRTA);
            }
            if (dtRematRequest != null && dtRematRequest.Rows.Count == 0)
                ExceptionFormating.SendMessage("Remat Request RTA Details Does Not Exist.");

            // The container is serialized and zipped even when it holds no collection.
            return bllBase.ZipWithSerialization(oListContainer);
        }

        /// <summary>
        /// Returns the mapped rows under the single key "RematRequestRTA". Unlike
        /// getRematRequestRTA, the list is added to the dictionary even when it is empty.
        /// </summary>
        public Dictionary<string, object> getRematRequestRTAXtraReport(RematRequestRTAParam vRematRequestRTAParam)
        {
            #region < << Method Level Variable Declaration >>

            Dictionary<string, object> oDictionary = new Dictionary<string, object>();
            List<modRematRequestRTA> RematRequestRTA = new List<modRematRequestRTA>();
            
            #endregion

            dalRematRequestRTA obal = new dalRematRequestRTA(CurModUser);

            DataTable dtRematRequest = obal.getRematRequestRTA(vRematRequestRTAParam);
            dtRematRequest.TableName = "tblRematRequestRTA";
            if (dtRematRequest.Rows.Count > 0)
            {
                RematRequestRTA = FillRematRequestRTA(dtRematRequest);
            }

            // When no rows came back, FillRematRequestRTA is skipped and the list is still the
            // empty one created above, so the Count check is what sends the message.
            if (RematRequestRTA == null || RematRequestRTA.Count == 0)
                ExceptionFormating.SendMessage("Record not found");

            oDictionary.Add("RematRequestRTA", RematRequestRTA);
            return oDictionary;
        }

        /// <summary>
        /// Gives consecutive rows of the same BOID one shared number and moves to the next number
        /// when the BOID changes. Trace with A, A, B: A differs from the initial null, so _OldIndex
        /// becomes 1, 1 is returned and _CurrentIndex moves to 2. The second A returns 1. B sets
        /// _OldIndex to 2 and returns 2. A BOID that reappears after another BOID gets a new
        /// number.
        /// </summary>
        private Int32 ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID)
                return (_OldIndex);
            else
            {
                _OldBOID = currentBOID;
                _OldIndex++;
                return _CurrentIndex++;
            }
        }

        private List<modRematRequestRTA> FillRematRequestRTA(DataTable vDataTable)
        {
            List<modRematRequestRTA> lstRematRequestRTA = null;
            if (vDataTable.Rows.Count == 0)
                return null;

            lstRematRequestRTA = (from DataRow dr in vDataTable.Rows
                             select new modRematRequestRTA()
                             {
                                 // ApplyIndex runs as ToList walks the rows in table order, so
                                 // each row's INDEX depends on the row before it.
                                 INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                                 CRTACODE = dr.GetString("CRTACODE"),
                                 CCONTACTPERSON = dr.GetString("CCONTACTPERSON"),
                                 CRTANAME = dr.GetString("CRTANAME"),
                                 CADDRESS1 = dr.GetString("CADDRESS1"),
                                 CADDRESS2 = dr.GetString("CADDRESS2"),
                                 CADDRESS3 = dr.GetString("CADDRESS3"),
                                 CPINCODE = dr.GetString("CPINCODE"),
                                 CCITY = dr.GetString("CCITY"),
                                 CSTATE = dr.GetString("CSTATE"),
                                 CISINCODE = dr.GetString("CISINCODE"),
                                 CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                 CDRFNUMBER = dr.GetString("CDRFNUMBER"),
                                 NQUANTITY = dr.GetInt32("NQUANTITY"),
                                 NNOOFCERTIFICATES = dr.GetInt32("NNOOFCERTIFICATES"),
                                 CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                 CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                 DRFNUMBER1 = dr.GetDateTime("DRFNUMBER1"),
                                 CSECONDHOLDERNAME = dr.GetString("CSECONDHOLDERNAME"),
                                 CTHIRDHOLDERNAME = dr.GetString("CTHIRDHOLDERNAME"),
                                 CINTERNALDOCUMENTID = dr.GetString("CINTERNALDOCUMENTID")
                             }).ToList();

            // For branch logins, a hit log entry is written with the method name, the list's type
            // name and the row count, one per line. For example: FillRematRequestRTA, then the
            // List type name, then 3.
            if (CurModUser.IsBranchLogin)
            {
                var strLog = string.Format("{1}{0}{2}{0}{3}",
                                          Environment.NewLine,
                                          System.Reflection.MethodBase.GetCurrentMethod().Name,
                                          lstRematRequestRTA.GetType().FullName,
                                          lstRematRequestRTA.Count
                                          );
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
            }

            return lstRematRequestRTA;
        }
    }
}
