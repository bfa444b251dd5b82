/*
 * Loads and saves family master records through `dalFamilyMaster`. `GetFamily` fetches one page of
 * rows for a filter and converts it with `FillFamilyDetails`. It adds the branch code list from
 * `bllStaticData` and zips both into one serialized container, family list first.
 * `GetFamilyMaster` runs the same data-layer query from row 0 and maps only the code, name and
 * branch fields. The configuration call forwards a model and raises the reply when `HasError`
 * flags it.
 */
using System;
using DataAccessLayer;
using Model;
using Model.Masters;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Model.Settings;
using Model.User;

namespace BusinessLogicLayer
{
    public sealed class bllFamilyMaster
    {
        public modUsers CurModUser { get; set; }

        public bllFamilyMaster(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// The four arguments pass straight to the data layer: a starting row number plus a field,
        /// an operator string and a value for the filter.
        /// </summary>
        public modZipClass GetFamily(int CurrentRowNo, string ConditionField, string ConditionString, string CondotionValue)
        {
            ListContainer arrLContainer = new ListContainer();
            dalFamilyMaster oFamilyMaster = new dalFamilyMaster(CurModUser);
            DataTable dt = oFamilyMaster.FamilyMaster(CurrentRowNo, ConditionField, ConditionString, CondotionValue);
            List<modFamilyMaster> arrFamMaster = FillFamilyDetails(dt);
           
            bllStaticData oStaticData = new bllStaticData(CurModUser);                        
            List<modBranchCode> arrBranCode = oStaticData.GetBranchMasterCode();
            
            // Order matters: the family list is added before the branch codes, and the container's
            // readers depend on that position.
            arrLContainer.Add(arrFamMaster);
            arrLContainer.Add(arrBranCode);
          
            return bllBase.ZipWithSerialization(arrLContainer);
        }

        /// <summary>
        /// Returns null for a null table and an empty list for a table with no rows. `NROWNO` and
        /// `TOTALCOUNT` must exist as columns, while the other optional columns are tested with
        /// `Columns.Contains`.
        /// </summary>
        private List<modFamilyMaster> FillFamilyDetails(DataTable dt)
        {
            List<modFamilyMaster> FamilyMaster = null;
            if (dt == null) return FamilyMaster;
            FamilyMaster = new List<modFamilyMaster>();
            FamilyMaster = dt.Rows.Cast<DataRow>().Select
                                (dr => new modFamilyMaster
                                {
                                    CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                    CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                                    CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                    CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                    CADDRESS1 = dr.GetString("CADDRESS1"),
                                    CADDRESS2 = dr.GetString("CADDRESS2"),
                                    CADDRESS3 = dr.GetString("CADDRESS3"),
                                    CCOUNTRY = dr.GetString("CCOUNTRY"),
                                    CCITY = dr.GetString("CCITY"),
                                    CSTATE = dr.GetString("CSTATE"),
                                    CPIN = dr.GetString("CPIN"),
                                    DACTIVATEDATE = dt.Columns.Contains("DACTIVATEDATE") ? dr.GetNullableDateTime("DACTIVATEDATE") : null,
                                    DDEACTIVATEDATE = dt.Columns.Contains("DDEACTIVATEDATE") ? dr.GetNullableDateTime("DDEACTIVATEDATE") : null,
                                    NROWNO = dr.GetInt32("NROWNO"),
                                    CCONTACTPERSON = dt.Columns.Contains("CCONTACTPERSON") ? dr.GetString("CCONTACTPERSON") : string.Empty,
                                    CDESIGNATION = dt.Columns.Contains("CDESIGNATION") ? dr.GetString("CDESIGNATION") : string.Empty,
                                    T1 = dr.GetInt32("TOTALCOUNT")
                                }
                                ).ToList();

            // Logged only for branch logins, even when the list is empty, as a method name, type
            // name and count on three lines.
            if (CurModUser.IsBranchLogin)
            {
                string traceLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, FamilyMaster.GetType().FullName, FamilyMaster.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, traceLog);
            }
            return FamilyMaster;
        }

        /// <summary>
        /// Row number 0 is passed to the same query as `GetFamily`. Only four fields are mapped,
        /// and null comes back when no rows match. No trace is logged here.
        /// </summary>
        public List<modFamilyMaster> GetFamilyMaster(string ConditionField, string ConditionString, string CondotionValue)
        {
            List<modFamilyMaster> arrFamMaster = null;
            DataTable dt = new DataTable();
            dalFamilyMaster oFamilyMaster = new dalFamilyMaster(CurModUser);
            dt = oFamilyMaster.FamilyMaster(0, ConditionField, ConditionString, CondotionValue);
            if (dt.Rows.Count > 0)
            {
                arrFamMaster = new List<modFamilyMaster>();
                arrFamMaster = dt.Rows.Cast<DataRow>().Select
                                    (dr => new modFamilyMaster
                                    {
                                        CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                        CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                                        CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                        CBRANCHNAME = dr.GetString("CBRANCHNAME")
                                    }
                                ).ToList();
            }          
            return arrFamMaster;
        }

        /// <summary>
        /// The data-layer reply is checked with `HasError`, which may send it as an exception
        /// before it is also returned.
        /// </summary>
        public string ConfigurationFamilyMaster(modFamilyMaster modFamilyMaster)
        {
            dalFamilyMaster oFamilyMaster = new dalFamilyMaster(CurModUser);
            string message = oFamilyMaster.ConfigFamilyMaster(modFamilyMaster);
            if (ExceptionFormating.HasError(message)) ExceptionFormating.SendException(message);
            return message;
        }

    }
}
