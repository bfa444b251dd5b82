/*
 * Builds the data for an RTA view screen. getRTA reads the RTA code and name list, and
 * getRTADetail reads the rows for one RTA code, including ISIN, contact, address and status
 * fields. getAllRTADetail points the request at the first listed RTA, then zips the list and the
 * detail rows into one serialized container. Both reads build their data-access object from the
 * stored user and write a branch hit log entry for branch logins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Model.Masters.ViewDetails;
using DataAccessLayer.Masters.ViewDetails;
using Model.Settings;

namespace BusinessLogicLayer.Masters.ViewDetail
{
    public class bllRTAMaster
    {
        /// <summary>
        /// The user is handed to each dalRTAMaster instance and is checked for branch logging after
        /// each read.
        /// </summary>
        private Model.User.modUsers _CurModUser;
        public Model.User.modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        public bllRTAMaster(Model.User.modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// The container order here is list first, then detail, which is the reverse of the ISIN
        /// screen. The argument's CRTACODE is overwritten with the first listed code when the list
        /// has rows.
        /// </summary>
        public modZipClass getAllRTADetail(modRTAMaster vmodRTAMaster)
        {

            Model.ListContainer obj = new Model.ListContainer();
            List<Model.Masters.ViewDetails.modRTAMaster> oList = new List<Model.Masters.ViewDetails.modRTAMaster>();
            oList = getRTA();
            // When the list is null or empty, the passed-in CRTACODE is kept and the detail query
            // still runs with it.
            if (oList != null && oList.Count > 0)
                vmodRTAMaster.CRTACODE = oList.ElementAt(0).CRTACODE;
            obj.Add(oList);
            obj.Add(getRTADetail(vmodRTAMaster));

            return bllBase.ZipWithSerialization(obj);
        }

        /// <summary>
        /// Returns every row for the RTA code as a list, since one RTA can have several ISIN rows,
        /// each carrying the RTA's contact and address data.
        /// </summary>
        public List<modRTAMaster> getRTADetail(modRTAMaster vmodRTAMaster)
        {

            List<Model.Masters.ViewDetails.modRTAMaster> oList = new List<Model.Masters.ViewDetails.modRTAMaster>();

            dalRTAMaster dalMaster = new dalRTAMaster(this.CurModUser);

            DataTable dtbl = dalMaster.getAllRTADetail(vmodRTAMaster);

            // Returns null when no rows match, which is distinct from the empty list returned
            // after a mapping error.
            if (dtbl.Rows.Count == 0) return null;

            try
            {
                oList = dtbl.Rows.Cast<DataRow>()
                    .Select(dr => new Model.Masters.ViewDetails.modRTAMaster
                    {
                        CRTACODE = BLLExtension.GetString(dr, "CRTACODE"),
                        CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                        CISINNAME = BLLExtension.GetString(dr, "CISINNAME"),
                        CRTANAME = BLLExtension.GetString(dr, "CRTANAME"),
                        CCONTACTPERSON = BLLExtension.GetString(dr, "CCONTACTPERSON"),
                        CDESIGNATION = BLLExtension.GetString(dr, "CDESIGNATION"),
                        CADDRESS1 = BLLExtension.GetString(dr, "CADDRESS1"),
                        CADDRESS2 = BLLExtension.GetString(dr, "CADDRESS2"),
                        CADDRESS3 = BLLExtension.GetString(dr, "CADDRESS3"),
                        CCITY = BLLExtension.GetString(dr, "CCITY"),
                        CPINCODE = BLLExtension.GetString(dr, "CPINCODE"),
                        CSTATE = BLLExtension.GetString(dr, "CSTATE"),
                        CTELNO = BLLExtension.GetString(dr, "CTELNO"),
                        CFAXNO = BLLExtension.GetString(dr, "CFAXNO"),
                        CEMAILID = BLLExtension.GetString(dr, "CEMAILID"),
                        NFACEVALUE = BLLExtension.GetDouble(dr, "NFACEVALUE"),
                        CDPSTATUSDESCRIPTION = BLLExtension.GetString(dr, "CDPSTATUSDESCRIPTION"),
                    })
                    .ToList();

                if (CurModUser.IsBranchLogin)
                {
                    var logerr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, oList.GetType().FullName, oList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, logerr);
                }
            }
            catch (Exception ex)
            {
                // A mapping exception is reported through SendException and not rethrown, so the
                // caller receives the empty list created at the start.
                Model.ExceptionFormating.SendException(ex.ToString());
            }

            return oList;
        }


        /// <summary>
        /// Returns null for no rows, and only code and name per RTA otherwise. If the mapping
        /// throws, the exception is discarded and an empty list is returned.
        /// </summary>
        public List<modRTAMaster> getRTA()
        {

            List<Model.Masters.ViewDetails.modRTAMaster> oList = new List<Model.Masters.ViewDetails.modRTAMaster>();

            dalRTAMaster dalMaster = new dalRTAMaster(this.CurModUser);

            DataTable dtbl = dalMaster.getRTA();

            if (dtbl.Rows.Count == 0) return null;
            try
            {
                oList = dtbl.Rows.Cast<DataRow>()
                    .Select(dr => new Model.Masters.ViewDetails.modRTAMaster
                    {
                        CRTACODE = BLLExtension.GetString(dr, "CRTACODE"),
                        CRTANAME = BLLExtension.GetString(dr, "CRTANAME"),
                    })
                    .ToList();

                if (CurModUser.IsBranchLogin)
                {
                    var logerr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, oList.GetType().FullName, oList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, logerr);
                }
            }
            catch (Exception)
            {
            }


            return oList;
        }

    }
}
