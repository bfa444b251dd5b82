/*
 * Builds the data for an ISIN view screen. getIsin reads the list of ISINs through dalISINMaster,
 * and getIsinDetail reads the full record for one ISIN code. getAllIsinDetail combines the two: it
 * selects the first listed code, then packs that code's record and the whole list into a zipped,
 * serialized container. Every read passes the stored user to the data-access object, and the same
 * user decides whether a branch hit log entry is written after the read.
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
using Model.Masters;

namespace BusinessLogicLayer.Masters.ViewDetail
{
    public class bllISINMaster
    {
        /// <summary>
        /// The user is handed to each dalISINMaster instance, and its IsBranchLogin and LoginName
        /// control the hit logging after each read.
        /// </summary>
        private Model.User.modUsers _CurModUser;
        public Model.User.modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        public bllISINMaster(Model.User.modUsers oUser)
        {
            this.CurModUser = oUser;
        }


        /// <summary>
        /// The container holds two entries in this order: the detail of the first listed ISIN (or
        /// null), then the ISIN list. The argument is changed in place, because its CISINCODE is
        /// overwritten with the first listed code before the detail lookup.
        /// </summary>
        public Model.Settings.modZipClass getAllIsinDetail(modISINMaster vmodISINMaster)
        {
            Model.ListContainer obj = new Model.ListContainer();
            List<Model.Masters.ViewDetails.modISINMaster> oList = new List<Model.Masters.ViewDetails.modISINMaster>();

            oList = getIsin();
            // getIsin returns null for an empty table, so both null and an empty list count as no
            // rows. In that case the detail query is skipped and its slot holds null.
            bool hasRows = oList != null && oList.Count > 0;
            if (hasRows) vmodISINMaster.CISINCODE = oList.ElementAt(0).CISINCODE;

            obj.Add(hasRows ? getIsinDetail(vmodISINMaster) : null);
            obj.Add(oList);

            return bllBase.ZipWithSerialization(obj);
        }

        public modISINMaster getIsinDetail(modISINMaster vmodISINMaster)
        {

            List<Model.Masters.ViewDetails.modISINMaster> oList = new List<Model.Masters.ViewDetails.modISINMaster>();

            dalISINMaster dalMaster = new dalISINMaster(this.CurModUser);

            DataTable dtbl = dalMaster.getIsinDetail(vmodISINMaster);
            string logerr;


            // When no row matches the code, the method returns null instead of a record.
            if (dtbl.Rows.Count == 0) return null;
            try
            {
                // Each row becomes a record with company, RTA, security type, status and face
                // value fields, but only the first record is returned.
                oList = dtbl.Rows.Cast<DataRow>().Select(dr => new Model.Masters.ViewDetails.modISINMaster
                {
                    CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                    CCOMPANYCODE = BLLExtension.GetString(dr, "CCOMPANYCODE"),
                    CISINSHORTNAME = BLLExtension.GetString(dr, "CISINSHORTNAME"),
                    CRTACODE = BLLExtension.GetString(dr, "CRTACODE"),
                    CRTANAME = BLLExtension.GetString(dr, "CRTANAME"),
                    CBOOKINGBASIS = BLLExtension.GetString(dr, "CBOOKINGBASIS"),
                    CCOMPANYNAME = BLLExtension.GetString(dr, "CCOMPANYNAME"),
                    NSECURITYTYPE = BLLExtension.GetInt32(dr, "NSECURITYTYPE"),
                    NSECURITYSUBTYPE = BLLExtension.GetInt32(dr, "NSECURITYSUBTYPE"),
                    CSECURITYDESCRIPTION = BLLExtension.GetString(dr, "CSECURITYDESCRIPTION"),
                    CSECURITYSTATUS = BLLExtension.GetString(dr, "CSECURITYSTATUS"),
                    CDPSTATUSDESCRIPTION = BLLExtension.GetString(dr, "CDPSTATUSDESCRIPTION"),
                    NFACEVALUE = BLLExtension.GetDouble(dr, "NFACEVALUE"),

                }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    // The log text has three lines: the method name, the full type name of the
                    // list, and the row count. For example, a single matching row gives 1 as the
                    // last line.
                    logerr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, oList.GetType().FullName, oList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, logerr);
                }
            }
            catch (Exception)
            {
            }


            return (oList.ElementAt(0));
        }

        /// <summary>
        /// Returns null when the query has no rows. If the mapping throws, the exception is
        /// discarded and the empty list created above is returned.
        /// </summary>
        public List<modISINMaster> getIsin()
        {

            List<Model.Masters.ViewDetails.modISINMaster> oList = new List<Model.Masters.ViewDetails.modISINMaster>();

            dalISINMaster dalMaster = new dalISINMaster(this.CurModUser);

            DataTable dtbl = dalMaster.getIsin();

            if (dtbl.Rows.Count == 0) return null;

            try
            {
                // Maps only the fields the list shows, which are a subset of those read by
                // getIsinDetail.
                oList = dtbl.Rows.Cast<DataRow>()
                    .Select(dr => new modISINMaster
                    {
                        CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                        CCOMPANYNAME = BLLExtension.GetString(dr, "CCOMPANYNAME"),
                        CSECURITYDESCRIPTION = BLLExtension.GetString(dr, "CSECURITYDESCRIPTION"),
                        CDPSTATUSDESCRIPTION = BLLExtension.GetString(dr, "CDPSTATUSDESCRIPTION"),
                        NFACEVALUE = BLLExtension.GetDouble(dr, "NFACEVALUE"),
                        CRTACODE = BLLExtension.GetString(dr, "CRTACODE"),
                        CRTANAME = BLLExtension.GetString(dr, "CRTANAME")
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
