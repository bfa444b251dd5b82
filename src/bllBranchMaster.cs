/*
 * Pages through branch records and saves branch configuration through dalBranchMaster. GetBranch
 * passes a row number and a field, operator and value condition to the data layer, maps the
 * returned rows to modBranch, then adds the region list from bllStaticData and serializes both
 * together without zipping. ConfigurationBranchMaster hands a modBranch to the data layer and
 * returns its string result.
 */
using System.Collections.Generic;
using Model.User;
using DataAccessLayer;
using Serialization;
using System.Linq;
using System;
using System.Data;
using Model.Masters;


namespace BusinessLogicLayer
{
    public sealed class bllBranchMaster
    {
        /// <summary>
        /// User passed to dalBranchMaster and bllStaticData on every call.
        /// </summary>
        public Model.User.modUsers CurModUser { get; set; }
        public bllBranchMaster(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }
        public Model.Settings.modZipClass GetBranch(int CurrentRowNo, string ConditionField, string ConditionString, string CondotionValue)
        {
            List<Object> lstBranch = new List<Object>();
            List<modBranch> lModBranch = null;
            DataTable mDataTable = new DataTable();
            dalBranchMaster objdalBranchMaster = new dalBranchMaster(CurModUser);
            // CurrentRowNo and the three condition arguments are forwarded as given; each row
            // brings back NROWNO and TOTALCOUNT.
            mDataTable = objdalBranchMaster.BranchMaster(CurrentRowNo, ConditionField, ConditionString, CondotionValue);
            if (mDataTable.Rows.Count > 0)
            {
                lModBranch = new List<modBranch>();
                // Columns from DACTIVATEDATE through CPERSONTRAINEDIN are optional: when the
                // result set lacks one, dates become null and text becomes empty, so one mapper
                // serves narrower result sets; NROWNO and TOTALCOUNT are always read and so must
                // be present.
                lModBranch = mDataTable.Rows.Cast<DataRow>()
                .Select(dr => new modBranch()
                {
                    CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                    CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                    CBRANCHADDRESS1 = dr.GetString("CBRANCHADDRESS1"),
                    CBRANCHADDRESS2 = dr.GetString("CBRANCHADDRESS2"),
                    CBRANCHADDRESS3 = dr.GetString("CBRANCHADDRESS3"),
                    CBRANCHCITY = dr.GetString("CBRANCHCITY"),
                    CBRANCHSTATE = dr.GetString("CBRANCHSTATE"),
                    CBRANCHCOUNTRY = dr.GetString("CBRANCHCOUNTRY"),
                    CBRANCHZIP = dr.GetString("CBRANCHZIP"),
                    CBRANCHPHONE1 = dr.GetString("CBRANCHPHONE1"),
                    CBRANCHFAX = dr.GetString("CBRANCHFAX"),
                    CBRANCHEMAIL = dr.GetString("CBRANCHEMAIL"),
                    CROCODE = dr.GetString("CROCODE"),
                    CRONAME = dr.GetString("CRONAME"),
                    DACTIVATEDATE = !mDataTable.Columns.Contains("DACTIVATEDATE") ? (DateTime?)null : dr.GetNullableDateTime("DACTIVATEDATE"),
                    DDEACTIVATEDATE = !mDataTable.Columns.Contains("DDEACTIVATEDATE") ? (DateTime?)null : dr.GetNullableDateTime("DDEACTIVATEDATE"),
                    CREMARKS = mDataTable.Columns.Contains("CREMARKS") ? dr.GetString("CREMARKS") : string.Empty,
                    CBRANCHSTATUS = mDataTable.Columns.Contains("CBRANCHSTATUS") ? dr.GetString("CBRANCHSTATUS") : string.Empty,
                    CCONTACTPERSON = mDataTable.Columns.Contains("CCONTACTPERSON") ? dr.GetString("CCONTACTPERSON") : string.Empty,
                    CDESIGNATION = mDataTable.Columns.Contains("CDESIGNATION") ? dr.GetString("CDESIGNATION") : string.Empty,
                    CPERSONTRAINEDIN = mDataTable.Columns.Contains("CPERSONTRAINEDIN") ? dr.GetString("CPERSONTRAINEDIN") : string.Empty,
                    NROWNO = dr.GetInt32("NROWNO"),
                    T1 = dr.GetInt32("TOTALCOUNT"),
                }).ToList();
            }
            // Regions are loaded on every call, even when no branch rows matched.
            bllStaticData bll = new bllStaticData(CurModUser);
            List<modRegion> lregion = new List<modRegion>();
            lregion = bll.GetRegion();
            // Index 0 holds the branch list, null when no rows matched, and index 1 holds the
            // regions.
            lstBranch.Add(lModBranch);
            lstBranch.Add(lregion);

            if (lstBranch == null) Model.ExceptionFormating.SendMessage("No records found.");
            return lstBranch.SerializationWithoutZip();
        }
        public string ConfigurationBranchMaster(Model.Masters.modBranch branch)
        {
            dalBranchMaster objdalBranchMaster = new dalBranchMaster(CurModUser);
            // No checks are made here; the data layer's returned string is passed back as is.
            return objdalBranchMaster.ConfigBranchMaster(branch);
        }
    }
}
