/*
 * Fetches sub-family records together with the family code list and saves sub-family entries
 * through dalSubFamilyMaster. GetSubFamilyMaster builds a two-entry list, the mapped sub-families
 * and then the family codes from bllStaticData for the given branch. It serializes that list with
 * bllBase.SerializationWithoutZip. ConfigurationSubFamilyMaster passes the separate field values
 * straight to the data layer and returns its status without stripping any characters.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataAccessLayer;
using Model;
using Model.Masters;
using Model.Settings;
using Model.User;
using System.ServiceModel;
namespace BusinessLogicLayer
{
    public sealed class bllSubFamilyMaster
    {
        /// <summary>
        /// Passed to the data-layer and static-data objects created in this class.
        /// </summary>
        public modUsers CurModUser { get; set; }
        /// <summary>
        /// Set user for this operation
        /// </summary>
        /// <param name="oUser">User</param>
        public bllSubFamilyMaster(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// _BranchCode only narrows the family-code lookup; the sub-family query takes no branch
        /// argument.
        /// </summary>
        public modZipClass GetSubFamilyMaster(string _BranchCode)
        {
           
            List<object> oList = new List<object>();
            List<modSubFamilyMaster> oSubFamilyMaster = null;
            DataTable dt = new DataTable();
            dalSubFamilyMaster objSubFamilyMasterDal = new dalSubFamilyMaster(CurModUser);
            dt = objSubFamilyMasterDal.SubFamilyMaster();
  
            // With no rows oSubFamilyMaster stays null, and that null is still placed first in the
            // result.
            if (dt.Rows.Count > 0)
            {
                oSubFamilyMaster = new List<modSubFamilyMaster>();
                oSubFamilyMaster = (from DataRow dr in dt.Rows
                          select new modSubFamilyMaster()
                          {
                              // CPIN is read as a string here, while other masters read pin codes
                              // as numbers.
                              CSUBFAMILYCODE = dr.GetString("CSUBFAMILYCODE"),
                              CSUBFAMILYNAME = dr.GetString("CSUBFAMILYNAME"),
                              CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                              CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                              CADDRESS1 = dr.GetString("CADDRESS1"),
                              CADDRESS2 = dr.GetString("CADDRESS2"),
                              CADDRESS3 = dr.GetString("CADDRESS3"),
                              CCOUNTRY = dr.GetString("CCOUNTRY"),
                              CSTATE = dr.GetString("CSTATE"),
                              CCITY = dr.GetString("CCITY"),
                              CPIN=dr.GetString("CPIN"),    
                          }).ToList<modSubFamilyMaster>();
            }
            bllStaticData blstat = new bllStaticData(CurModUser);
            List<modFamilyCode> oFamilyCode = new List<modFamilyCode>();
            oFamilyCode = blstat.GetFamilyMasterCode(_BranchCode);

            // Position matters: index 0 is the sub-family list and index 1 the family codes, so
            // callers can read them by index.
            oList.Add(oSubFamilyMaster);
            oList.Add(oFamilyCode);
            if (oList == null)
                ExceptionFormating.SendMessage("No records found.");

            // The list is serialized with bllBase.SerializationWithoutZip, not with the
            // ZipWithSerialization call the other masters use.
            return bllBase.SerializationWithoutZip(oList);
        }

        public string ConfigurationSubFamilyMaster(string EntryCode, string SubFamilyCode,
            string SubFamilyName, string FamilyCode, string SubFamilyAddress1, string SubFamilyAddress2,
            string SubFamilyAddress3, string SubFamilyCity, string SubFamilyState,
            string SubFamilyCountry, string SubFamilyPinCode)
        {
            dalSubFamilyMaster objAddBranchDal = new dalSubFamilyMaster(CurModUser);
            // Arguments are passed in the data-layer method's own order. Country and state are
            // swapped relative to the list of parameters above, so their order matters when
            // editing.
            string result = objAddBranchDal.ConfigSubFamilyMaster(EntryCode, SubFamilyCode,
            SubFamilyName, FamilyCode, SubFamilyAddress1, SubFamilyAddress2, SubFamilyAddress3,
            SubFamilyCity, SubFamilyState, SubFamilyCountry, SubFamilyPinCode);
            if (ExceptionFormating.HasError(result))
                ExceptionFormating.SendException(result);
            // The whole status string is returned, including the leading characters that other
            // masters strip.
            return result;
        }
    }
}
