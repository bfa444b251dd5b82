/*
 * Gathers the data for a corporate POA view screen and passes one POA save through to the data
 * layer. getAllPOADetails drives the read path in a fixed order. It lists the POAs, takes the
 * first POA ID, loads that POA's detail, and overlays the target client mapping fields onto the
 * detail. It then loads the signatories for the same ID and zips the detail, the signatures and
 * the list into one serialized container. Each read builds its own dalPOAMasterCorporate from the
 * stored user, and most reads write a branch hit log entry when that user is a branch login.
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
using Model.User;
using System.Drawing.Imaging;
using Model.Masters;


namespace BusinessLogicLayer.Masters.ViewDetail
{
    public class bllPOAMasterCorporate
    {
        /// <summary>
        /// The user is passed to every dalPOAMasterCorporate created here and is read for the
        /// branch logging checks.
        /// </summary>
        private modUsers _CurModUser;
        public modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        public bllPOAMasterCorporate(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// Returns three entries in this order: the POA detail, its signature list, and the full
        /// POA list. The argument's CPOAID is overwritten with the selected ID, so callers should
        /// not rely on the value they passed in.
        /// </summary>
        public modZipClass getAllPOADetails(modPOAMasterCorporate vmodPOAMasterCorporate)
        {
            Model.ListContainer obj = new Model.ListContainer();
            List<modPOAMasterCorporate> oList = new List<modPOAMasterCorporate>();


            oList = getPOA();
            // With no POAs, all three slots are still added as nulls, so the consumer sees the
            // same three positions as on the success path.
            if (oList == null)
            {
                obj.Add((modPOAMasterCorporate)null);
                obj.Add((List<modPOAMasterCorporate>)null);
                obj.Add(oList);
                return bllBase.ZipWithSerialization(obj);
            }
            // The first listed POA is the one whose detail and signatures are shown.
            vmodPOAMasterCorporate.CPOAID = oList.ElementAt(0).CPOAID;
            modPOAMasterCorporate obj1 = new modPOAMasterCorporate();
            obj1 = getPOADetails(vmodPOAMasterCorporate);
            // The ID is copied back from the loaded detail so the signature lookup below uses the
            // same ID as the detail record.
            vmodPOAMasterCorporate.CPOAID = obj1.CPOAID;
            modPOAMasterCorporate obj2 = getPOATargetMappingDetails(obj1.CPOAID);

            // The mapping lookup returns null when the POA has no target rows. In that case the
            // five mapping fields on the detail are left as getPOADetails set them.
            if (obj2 != null)
            {
                obj1.CDPID = obj2.CDPID;
                obj1.CCLIENTID = obj2.CCLIENTID;
                obj1.CCMBPID = obj2.CCMBPID;
                obj1.CCDSLCLIENTCODE = obj2.CCDSLCLIENTCODE;
                obj1.CACTIVEINACTIVE = obj2.CACTIVEINACTIVE;
            }



            obj.Add(obj1);
            obj.Add(getSinatureDetail(vmodPOAMasterCorporate));
            obj.Add(oList);

            return bllBase.ZipWithSerialization(obj);
        }

        /// <summary>
        /// Reads the target client mapping for one POA ID and keeps only the first row.
        /// </summary>
        public modPOAMasterCorporate getPOATargetMappingDetails(string vCPOAID)
        {

            List<Model.Masters.ViewDetails.modPOAMasterCorporate> oList = new List<Model.Masters.ViewDetails.modPOAMasterCorporate>();

            dalPOAMasterCorporate dalObjPOA = new dalPOAMasterCorporate(this.CurModUser);

            DataTable dtbl = dalObjPOA.getTargetClientMappingDetails(vCPOAID);

            if (dtbl.Rows.Count == 0) return null;

            // CACTIVEINACTIVE is turned into display text: only the code "A" becomes "Active", and
            // any other value, including an empty one, becomes "Inactive".
            oList = dtbl.Rows.Cast<DataRow>().Select(dr => new Model.Masters.ViewDetails.modPOAMasterCorporate
            {
                CPOAID = BLLExtension.GetString(dr, "cpoaid"),
                CDPID = BLLExtension.GetString(dr, "cdpid"),
                CCLIENTID = BLLExtension.GetString(dr, "cclientid"),
                CCMBPID = BLLExtension.GetString(dr, "ccmbpid"),
                CCDSLCLIENTCODE = BLLExtension.GetString(dr, "ccdslclientcode"),
                CACTIVEINACTIVE = BLLExtension.GetString(dr, "cactiveinactive") == "A" ? "Active" : "Inactive",
            }).ToList();

            return (oList.ElementAt(0));
        }

        /// <summary>
        /// Returns null for an empty table. Otherwise it returns one short record per POA (ID,
        /// names and status description) for the selection list.
        /// </summary>
        public List<modPOAMasterCorporate> getPOA()
        {

            List<Model.Masters.ViewDetails.modPOAMasterCorporate> oList = new List<Model.Masters.ViewDetails.modPOAMasterCorporate>();

            dalPOAMasterCorporate dalObjPOA = new dalPOAMasterCorporate(this.CurModUser);

            DataTable dtbl = dalObjPOA.getPOA();

            if (dtbl.Rows.Count == 0) return null;

            oList = dtbl.Rows.Cast<DataRow>()
                .Select(dr => new Model.Masters.ViewDetails.modPOAMasterCorporate
                {
                    CPOAID = BLLExtension.GetString(dr, "CPOAID"),
                    CPOANAME = BLLExtension.GetString(dr, "CPOANAME"),
                    CPOASHORTNAME = BLLExtension.GetString(dr, "CPOASHORTNAME"),
                    CDPSTATUSDESCRIPTION = BLLExtension.GetString(dr, "CDPSTATUSDESCRIPTION"),

                }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                var logerr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, oList.GetType().FullName, oList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, logerr);
            }
            return oList;
        }

        /// <summary>
        /// Loads the full record of the POA named by the argument's CPOAID. This covers dates,
        /// signing counts and nature of POA, and the method returns only the first row, or null
        /// when none match.
        /// </summary>
        public modPOAMasterCorporate getPOADetails(modPOAMasterCorporate vmodPOAMasterCorporate)
        {

            List<Model.Masters.ViewDetails.modPOAMasterCorporate> oList = new List<Model.Masters.ViewDetails.modPOAMasterCorporate>();

            dalPOAMasterCorporate dalObjPOA = new dalPOAMasterCorporate(this.CurModUser);

            DataTable dtbl = dalObjPOA.getAllPOADetail(vmodPOAMasterCorporate);

            // The closure date and nature of POA are read as nullable, so database nulls stay null
            // instead of becoming defaults.
            if (dtbl.Rows.Count == 0) return null;

            oList = dtbl.Rows.Cast<DataRow>()
                .Select(dr => new Model.Masters.ViewDetails.modPOAMasterCorporate
                {
                    CPOAID = BLLExtension.GetString(dr, "CPOAID"),
                    CPOANAME = BLLExtension.GetString(dr, "CPOANAME"),
                    CPOASHORTNAME = BLLExtension.GetString(dr, "CPOASHORTNAME"),
                    CDPSTATUSDESCRIPTION = BLLExtension.GetString(dr, "CDPSTATUSDESCRIPTION"),
                    DACTIVATIONDATE = BLLExtension.GetNullableDateTime(dr, "DACTIVATIONDATE"),
                    DCLOSUREDATE = BLLExtension.GetNullableDateTime(dr, "DCLOSUREDATE"),
                    CSTATUSCHANGEREASON = BLLExtension.GetString(dr, "CSTATUSCHANGEREASON"),
                    NMINNOOFSIGN = BLLExtension.GetInt32(dr, "NMINNOOFSIGN"),
                    NTOTALNOOFSIGN = BLLExtension.GetInt32(dr, "NTOTALNOOFSIGN"),
                    CLDVERIFY = BLLExtension.GetString(dr, "CLDVERIFY"),
                    NNATUREOFPOA = BLLExtension.GetNullableInt32(dr, "NNATUREOFPOA"),

                }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                var logerr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, oList.GetType().FullName, oList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, logerr);
            }
            return (oList.ElementAt(0));
        }

        /// <summary>
        /// Reads the signatories of the POA in the argument. It returns null when there are none,
        /// and otherwise one record per signatory.
        /// </summary>
        public List<modPOAMasterCorporate> getSinatureDetail(modPOAMasterCorporate vmodPOAMasterCorporate)
        {

            List<Model.Masters.ViewDetails.modPOAMasterCorporate> oList = new List<Model.Masters.ViewDetails.modPOAMasterCorporate>();
            dalPOAMasterCorporate dalObjPOA = new dalPOAMasterCorporate(this.CurModUser);

            DataTable dtbl = dalObjPOA.getSinatureDetail(vmodPOAMasterCorporate);

            if (dtbl.Rows.Count == 0) return null;
            // A DBNull CSIGN column is passed on as null before the image conversion, and any
            // stored signature is converted to PNG bytes. DACTIVATIONDATE uses the non-nullable
            // reader here, unlike DCLOSUREDATE.
            oList = dtbl.Rows.Cast<DataRow>()
                .Select(dr => new Model.Masters.ViewDetails.modPOAMasterCorporate
                {
                    CSIGNATORYID = BLLExtension.GetString(dr, "CSIGNATORYID"),
                    CREMARKS = BLLExtension.GetString(dr, "Cpoaname"),
                    CSIGNATORYSTATUS = BLLExtension.GetString(dr, "CSIGNATORYSTATUS"),
                    DACTIVATIONDATE = BLLExtension.GetDateTime(dr, "DACTIVATIONDATE"),
                    DCLOSUREDATE = BLLExtension.GetNullableDateTime(dr, "DCLOSUREDATE"),
                    CSIGN = bllBase.ConvertImageToByteArray((dr["CSIGN"] != DBNull.Value ? (byte[])dr["CSIGN"] : null), ImageFormat.Png),

                }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                var logerr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, oList.GetType().FullName, oList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, logerr);
            }
            return oList;
        }

        /// <summary>
        /// Saving is done entirely by the data layer; this method only reshapes the string it
        /// returns.
        /// </summary>
        public String SavePOAMasterCorporate(modPOAMasterCorporate vmodPOAMasterCorporate)
        {
            dalPOAMasterCorporate dalObjPOA = new dalPOAMasterCorporate(this.CurModUser);
            string tmpStr = dalObjPOA.SavePOAMasterCorporate(vmodPOAMasterCorporate);
            // The first two characters of the returned string are dropped. For example, a reply of
            // "1|Saved" would be returned as "Saved". Substring throws if the string is shorter
            // than two characters.
            return tmpStr.Substring(2);
        }
    }
}
