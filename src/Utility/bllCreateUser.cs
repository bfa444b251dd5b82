/*
 * Loads a user's account details, granted roles and menu rights, the full role and profile lists,
 * and the user list through dalCreateUser, maps each returned DataTable into model objects, and
 * packs the results into modZipClass payloads; it also saves a user and its menu rights. Every
 * data method builds a fresh dalCreateUser from CurModUser, so the current user must be set
 * through the constructor or the property before any call. The private Fill methods turn table
 * rows into models, with GetStatus and GetAccountExpired reducing the account status text to "Y"
 * or "N" flags. The combined loaders rely on the order in which lists are added to their
 * ListContainer.
 */
using BusinessLogicLayer;
using DataAccessLayer.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model.Utility;
using Model.User;
using System.ServiceModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using DataAccessLayer;
using Model.Settings;
using Model;

namespace BusinessLogicLayer.Utility
{
    public class bllCreateUser
    {
        /// <summary>
        /// Passed to every dalCreateUser this class creates, so it has to be set before any data
        /// method runs.
        /// </summary>
        public modUsers CurModUser { get; set; }

        public bllCreateUser(modUsers user)
        {
            CurModUser = user;
        }

        /// <summary>
        /// Gathers menu rights, account details and granted roles for one user into a single zipped
        /// container; the receiver reads the parts by position, so the Add order below must stay
        /// menu, details, roles.
        /// </summary>
        public modZipClass getUserRecords(string userName)
        {
            ListContainer lstContainer = new ListContainer();


            #region User
            modCreateUser modUserDetails = getUserDetails(userName);
            List<modMenu> modUserMenu = getAllMenu(userName);
            List<modUserRoles> modUserRoles = getUserRoles(userName);
            // AdminRole is true when any granted role is named exactly "CYLEDOR_ADMIN" or "DBA".
            // The match is case-sensitive, so roles stored in other casing do not count.
            modUserDetails.AdminRole = modUserRoles.Any(p => p.RoleName == "CYLEDOR_ADMIN" || p.RoleName == "DBA");
            lstContainer.Add(modUserMenu);  //0
            lstContainer.Add(modUserDetails);       //1
            lstContainer.Add(modUserRoles);          //2
            #endregion

            return bllBase.ZipWithSerialization(lstContainer);
        }

        /// <summary>
        /// Returns only the menu rights, with IsForProfile passed through to the data layer
        /// unchanged; an empty list is zipped when no rows come back.
        /// </summary>
        public modZipClass getMenubyUser(string userName, bool IsForProfile = false)
        {
            List<modMenu> modUserMenu = getAllMenu(userName, IsForProfile);
            return bllBase.ZipWithSerialization(modUserMenu);
        }

        public modZipClass getRecordsOnLoaded(string vUser)
        {
            ListContainer lstContainer = new ListContainer();
            // Entries here are added under names with AllowIndexing set first, and the container
            // is packed with ZipListContainer instead of the ZipWithSerialization call used by the
            // other loaders.
            lstContainer.AllowIndexing = true;
            lstContainer.Add("Role", getAllRoles());    //0
            lstContainer.Add("Profile", getProfileDetails());   //1
            lstContainer.Add("Users", getUserList());      //2        
            // Only the menus are read for vUser; roles, profiles and users are loaded without any
            // user filter.
            lstContainer.Add("Menus", getAllMenu(vUser)); //3
            return bllBase.ZipListContainer(lstContainer);
        }

        /// <summary>
        /// Returns an empty list, never null, when the query gives no table or no rows, so
        /// getUserRecords can call Any on the result directly.
        /// </summary>
        public List<modUserRoles> getUserRoles(string userName)
        {
            List<modUserRoles> lstAllClient = new List<modUserRoles>();
            dalCreateUser dalClient = new dalCreateUser(CurModUser);
            DataTable dtUserClientDetails = dalClient.getAssignRole(userName);
            if (dtUserClientDetails != null && dtUserClientDetails.Rows.Count > 0)
            {
                lstAllClient = FillUserRoles(dtUserClientDetails);
            }
            return lstAllClient;
        }

        /// <summary>
        /// A null or empty table is reported as "Record not Found" through
        /// ExceptionFormating.SendMessage; otherwise FillUserDetails builds the result from the
        /// first row, and the result stays null unless rows were found.
        /// </summary>
        public modCreateUser getUserDetails(string userName)
        {
            modCreateUser curModChitTypeMaster = null;
            dalCreateUser dalReceipt = new dalCreateUser(CurModUser);
            DataTable dtRecordFound = dalReceipt.getUserDetails(userName);
            if (dtRecordFound == null)
                ExceptionFormating.SendMessage("Record not Found");
            else if (dtRecordFound.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not Found");
            else
            {
                curModChitTypeMaster = FillUserDetails(dtRecordFound);
            }
            return curModChitTypeMaster;
        }

        /// <summary>
        /// Like getUserRoles, this gives an empty list rather than null when nothing comes back, so
        /// callers can add it to a container or zip it without a null check.
        /// </summary>
        public List<modMenu> getAllMenu(string userName, bool IsForProfile = false)
        {
            List<modMenu> lstAllClient = new List<modMenu>();
            dalCreateUser dalClient = new dalCreateUser(CurModUser);
            DataTable dtUserClientDetails = dalClient.getAllMenu(userName, IsForProfile);
            if (dtUserClientDetails != null && dtUserClientDetails.Rows.Count > 0)
            {
                lstAllClient = FillMenu(dtUserClientDetails);
            }
            return lstAllClient;
        }

        /// <summary>
        /// Unlike getAllMenu, the list here stays null when nothing is found, after the message has
        /// been sent.
        /// </summary>
        public List<modRoles> getAllRoles()
        {
            List<modRoles> allClient = null;
            dalCreateUser dalBr = new dalCreateUser(CurModUser);
            DataTable dtRecordFound = dalBr.getAllRoles();
            if (dtRecordFound == null)
                ExceptionFormating.SendMessage("User Roles Record not Found");
            else if (dtRecordFound.Rows.Count == 0)
                ExceptionFormating.SendMessage("User Roles Record not Found");
            else
            {
                allClient = FillRoles(dtRecordFound);
            }
            return allClient;
        }

        /// <summary>
        /// Each profile row becomes one combo entry whose DisplayMember is the "name" column; no
        /// value member is set.
        /// </summary>
        public List<ComboboxCollectionMenu> getProfileDetails()
        {
            List<ComboboxCollectionMenu> ProfileDetails = null;
            dalCreateUser dalBr = new dalCreateUser(CurModUser);
            DataTable dtRecordFound = dalBr.getProfile();
            if (dtRecordFound == null)
                ExceptionFormating.SendMessage("User Profile Record not Found");
            else if (dtRecordFound.Rows.Count == 0)
                ExceptionFormating.SendMessage("User Profile Record not Found");
            else
            {
                ProfileDetails = new List<ComboboxCollectionMenu>();
                ProfileDetails = dtRecordFound.Rows.Cast<DataRow>().Select(dr => new ComboboxCollectionMenu()
                {
                    DisplayMember = dr.GetString("name")

                }).ToList();
            }
            return ProfileDetails;
        }

        /// <summary>
        /// Each user row becomes one combo entry showing the "username" column; the list stays null
        /// when the table is missing or empty.
        /// </summary>
        public List<ComboboxCollectionMenu> getUserList()
        {
            List<ComboboxCollectionMenu> allUsers = null;
            dalCreateUser dalReceipt = new dalCreateUser(CurModUser);
            DataTable dtRecordFound = dalReceipt.getAllUser();
            if (dtRecordFound == null)
                ExceptionFormating.SendMessage("User Details Record not Found");
            else if (dtRecordFound.Rows.Count == 0)
                ExceptionFormating.SendMessage("User Details Record not Found");
            else
            {
                allUsers = dtRecordFound.Rows.Cast<DataRow>().Select(dr => new ComboboxCollectionMenu()
                {
                    DisplayMember = dr.GetString("username")
                }).ToList();
            }
            return allUsers;
        }

        /// <summary>
        /// Runs the same query as getUserList but zips the usernames for transfer; when nothing is
        /// found, a null list is handed to ZipWithSerialization.
        /// </summary>
        public modZipClass getUser()
        {
            List<ComboboxCollectionMenu> allUsers = null;
            dalCreateUser dalReceipt = new dalCreateUser(CurModUser);
            DataTable dtRecordFound = dalReceipt.getAllUser();
            if (dtRecordFound == null)
                ExceptionFormating.SendMessage("Record not Found");
            else if (dtRecordFound.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not Found");
            else
            {
                allUsers = dtRecordFound.Rows.Cast<DataRow>().Select(dr => new ComboboxCollectionMenu()
                {
                    DisplayMember = dr.GetString("username")
                }).ToList();
            }
            return bllBase.ZipWithSerialization(allUsers);
        }

        /// <summary>
        /// Maps every row but keeps only the first, so any later matching rows are dropped. Both
        /// status flags come from the same Account_Status text: "EXPIRED &amp; LOCKED" gives
        /// AccountStatus "Y" and IsPasswordExpired "Y", "LOCKED" gives "Y" and "N", and any other
        /// text gives "N" and "N". ConfirmPassword is filled from the same Password column so the
        /// two match on load.
        /// </summary>
        private modCreateUser FillUserDetails(DataTable dt)
        {

            List<modCreateUser> lstFiltered = null;
            lstFiltered = dt.Rows.Cast<DataRow>().Select(dr => new modCreateUser()
            {
                AccountStatus = GetStatus(dr.GetString("Account_Status")),
                IsPasswordExpired = GetAccountExpired(dr.GetString("Account_Status")),
                Profile = dr.GetString("Profile"),
                Password = dr.GetString("Password"),
                ConfirmPassword = dr.GetString("Password"),
                UserName = dr.GetString("Username")
            }).ToList();
            if (lstFiltered != null && lstFiltered.Count > 0)
                return lstFiltered.ElementAt(0);
            return null;

        }

        /// <summary>
        /// Each access flag is true when its column's text is non-empty and false when it is null
        /// or empty, whatever the text says; the raw column text is also kept in the Role fields.
        /// For example, RoleAdd "" gives IsAccessAdd false, and any non-empty RoleAdd gives true.
        /// </summary>
        private List<modRoles> FillRoles(DataTable dt)
        {

            List<modRoles> lstFiltered = null;
            lstFiltered = dt.Rows.Cast<DataRow>().Select(dr => new modRoles()
            {
                RoleName= dr.GetString("RoleName"),
                IsAccessAll = (string.IsNullOrEmpty(dr.GetString("RoleAll")) ? 0 : 1) != 0,
                IsAccessAdd = (string.IsNullOrEmpty(dr.GetString("RoleAdd")) ? 0 : 1) != 0,
                IsAccessEdit = (string.IsNullOrEmpty(dr.GetString("RoleEdit")) ? 0 : 1) != 0,
                IsAccessDelete =(string.IsNullOrEmpty(dr.GetString("RoleDelete")) ? 0 : 1) != 0,
                RoleAll=dr.GetString("RoleAll"),
                RoleAdd=dr.GetString("RoleAdd"),
                RoleEdit=dr.GetString("RoleEdit"),
                RoleDelete=dr.GetString("RoleDelete"),
            }).ToList();
         
            return lstFiltered;
        }

        /// <summary>
        /// Maps each menu row to a caption, control name, authorization flag and index number; the
        /// rows keep the order the query returned them in.
        /// </summary>
        private List<modMenu> FillMenu(DataTable dt)
        {

            List<modMenu> lstFiltered = null;
            lstFiltered = dt.Rows.Cast<DataRow>().Select(dr => new modMenu()
            {
                MenuCaption =  dr.GetString("CCAPTIONPROMPT"),
                MenuName =  dr.GetString("CCONTROLNAME"),
                IsAuthorized = dr.GetBoolean("Authorized"),
                MenuIndex = dr.GetInt32("NINDEXNUMBER")
            }).ToList();

            return lstFiltered;
        }



        /// <summary>
        /// AdminOption and DefaultRole count as true only for the exact text "YES"; "yes", "Y" or a
        /// database null, which Convert.ToString turns into an empty string, all give false.
        /// </summary>
        private List<modUserRoles> FillUserRoles(DataTable dt)
        {

            List<modUserRoles> lstFiltered = null;
            lstFiltered = dt.Rows.Cast<DataRow>().Select(dr => new modUserRoles()
            {
                Grantee = dr.GetString("grantee"),
                RoleName = dr.GetString("RoleName"),
                IsAdminoption = (Convert.ToString(dr["AdminOption"]) == "YES" ? 1 : 0) != 0,
                IsDefaultRole = (Convert.ToString(dr["DefaultRole"]) == "YES" ? 1 : 0) != 0
            }).ToList();

            return lstFiltered;
        }
        /// <summary>
        /// Gives "Y" only for the exact texts "LOCKED", "EXPIRED" or "EXPIRED &amp; LOCKED"; the
        /// comparison is case-sensitive, so any other spelling gives "N".
        /// </summary>
        private string GetStatus(string status)
        {
            if (status == "LOCKED" || status == "EXPIRED & LOCKED" || status  == "EXPIRED")
                return "Y";
            else
                return "N";
        }
        /// <summary>
        /// Only the two values containing EXPIRED count here, so an account that is only locked is
        /// not reported as expired.
        /// </summary>
        private string GetAccountExpired(string status)
        {
            if (status == "EXPIRED" || status == "EXPIRED & LOCKED")
                return "Y";
            else
                return "N";
        }


        /// <summary>
        /// Saves the user first and saves the menu rights only when HasError finds no error in the
        /// user's result code. When both saves run, the value returned is the menu save's code with
        /// its first two characters removed.
        /// </summary>
        public string InsertUpdateUser(modCreateUser modCreateUser, modMenu modMenu)
        {
            dalCreateUser dalUserCreation = new dalCreateUser(CurModUser);
            string vcGuidCode = dalUserCreation.InsertUpdateUser(modCreateUser);
            if (ExceptionFormating.HasError(vcGuidCode))
                ExceptionFormating.SendException(vcGuidCode);
            else
            {
                vcGuidCode = dalUserCreation.InsertUpdateMenu(modMenu);
                if (ExceptionFormating.HasError(vcGuidCode))
                    ExceptionFormating.SendException(vcGuidCode);
            }
            return vcGuidCode.Substring(2);
        }

        /// <summary>
        /// Saves the menu rights on their own, checks the code with HasError in the same way, and
        /// also drops the first two characters of the code before returning it.
        /// </summary>
        public string InsertUpdateMenu(modMenu modMenu)
        {
            dalCreateUser dalUserCreation = new dalCreateUser(CurModUser);
            string vcGuidCode = dalUserCreation.InsertUpdateMenu(modMenu);               
            if (ExceptionFormating.HasError(vcGuidCode))
                ExceptionFormating.SendException(vcGuidCode);
            return vcGuidCode.Substring(2);
        }
    }
}
