/*
 * Reads database users, profiles and per-user menu rights, and saves changes to users and menus.
 * Each public method builds a new dalMultiCastMenu with the user held in _CurModUser and maps the
 * returned DataTable rows into model objects with LINQ. The results are either returned as they
 * are or packed with a bllBase zip helper. getRecordsOnLoad gathers profiles, users and one user's
 * menu into a single keyed container. Account status strings are reduced to "Y"/"N" flags, and
 * each menu-right column is read three ways. Saving writes user details before menu details and
 * returns the status text with its first two characters removed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace BusinessLogicLayer.Utility
{
    public class bllMultiCastMenu
    {
        /// <summary>
        /// User context for every dalMultiCastMenu created here; the constructor sets it through
        /// CurModUser.
        /// </summary>
        Model.User.modUsers _CurModUser = null;


        /// <summary>
        /// Gets or sets the cur mod user.
        /// </summary>
        /// <value>The cur mod user.</value>
        public Model.User.modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="bllMultiCastMenu"/> class.
        /// </summary>
        /// <param name="user">The user.</param>
        public bllMultiCastMenu(Model.User.modUsers user)
        {
            CurModUser = user;
        }

        /// <summary>
        /// Gets the user record.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <returns>Model.Settings.modZipClass.</returns>
        public Model.Settings.modZipClass getUserRecord(string userName)
        {
            Model.ListContainer ModContainer = new Model.ListContainer();
            // getUserDetail returns null when no user row is found, and that null is still passed
            // to Add.
            Model.Utility.modMultiCastMenu modUser = getUserDetail(userName);
            ModContainer.Add(modUser);
            // Unlike getMenuByUserDetails, the single user is wrapped in a ListContainer before
            // zipping.
            return bllBase.ZipWithSerialization(ModContainer);
        }

        /// <summary>
        /// Gets the menu by user details.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="IsForProfile">if set to <c>true</c> [is for profile].</param>
        /// <returns>Model.Settings.modZipClass.</returns>
        public Model.Settings.modZipClass getMenuByUserDetails(string userName, bool IsForProfile = false)
        {
            // IsForProfile is passed through unchanged to getMenu and from there to the data
            // layer's getAllMenu.
            List<Model.User.modMenu> lstMenu = getMenu(userName, IsForProfile);
            // getMenu never returns null, so a user with no menu rows yields a zipped empty list.
            return bllBase.ZipWithSerialization(lstMenu);
        }

        /// <summary>
        /// Gets the records on load.
        /// </summary>
        /// <param name="vUser">The v user.</param>
        /// <returns>Model.Settings.modZipClass.</returns>
        public Model.Settings.modZipClass getRecordsOnLoad(string vUser)
        {
            // AllowIndexing is switched on so the three parts can be added under the names
            // Profile, Users and Menus.
            Model.ListContainer ModContainer = new Model.ListContainer() { AllowIndexing = true };
            Object getProfilesData = getProfileDetail();
            Object getUserData = getUserList();
            // The menu is read in its default non-profile mode here.
            Object getMenuData = getMenu(vUser);

            ModContainer.Add("Profile", getProfilesData);
            ModContainer.Add("Users", getUserData);
            ModContainer.Add("Menus", getMenuData);

            // The keyed container is packed with ZipListContainer, not ZipWithSerialization.
            return bllBase.ZipListContainer(ModContainer);

        }

        /// <summary>
        /// Gets the user detail.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <returns>Model.Utility.modMultiCastMenu.</returns>
        public Model.Utility.modMultiCastMenu getUserDetail(string userName)
        {
            Model.Utility.modMultiCastMenu user = null;
            DataAccessLayer.Utility.dalMultiCastMenu objUser = new DataAccessLayer.Utility.dalMultiCastMenu(CurModUser);
            DataTable dt = objUser.getUserDetails(userName);
            // Null and empty tables report the same message and leave user null; only a table with
            // rows is mapped.
            if (dt == null)
                Model.ExceptionFormating.SendMessage("Record not Found");
            else if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Record not Found");
            else
            {
                user = FillUserDetails(dt);
            }
            return user;
        }
        /// <summary>
        /// Gets the menu.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="IsForProfile">if set to <c>true</c> [is for profile].</param>
        /// <returns>List&lt;Model.User.modMenu&gt;.</returns>
        public List<Model.User.modMenu> getMenu(string userName, bool IsForProfile = false)
        {
            List<Model.User.modMenu> lstMenu = new List<Model.User.modMenu>();
            DataAccessLayer.Utility.dalMultiCastMenu objMenu = new DataAccessLayer.Utility.dalMultiCastMenu(CurModUser);
            DataTable dt = objMenu.getAllMenu(userName, IsForProfile);
            if (dt != null && dt.Rows.Count > 0)
            {
                // When the table is null or empty the list stays empty rather than null.
                lstMenu = FillMenu(dt);
            }
            return lstMenu;
        }

        /// <summary>
        /// Gets the profile detail.
        /// </summary>
        /// <returns>List&lt;Model.Utility.ComboboxCollection&gt;.</returns>
        public List<Model.Utility.ComboboxCollection> getProfileDetail()
        {
            List<Model.Utility.ComboboxCollection> profile = null;
            DataAccessLayer.Utility.dalMultiCastMenu objUser = new DataAccessLayer.Utility.dalMultiCastMenu(CurModUser);
            DataTable dtProfile = objUser.getProfile();
            if (dtProfile == null)
                Model.ExceptionFormating.SendMessage("User Profile Record not Found");
            else if (dtProfile.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("User Profile Record not Found");
            else
            {
                profile = new List<Model.Utility.ComboboxCollection>();
                profile = (from dr in dtProfile.Rows.Cast<DataRow>()
                           select new Model.Utility.ComboboxCollection
                           {
                               // Only the profile name is filled, as the display member of each
                               // combo item.
                               DisplyMember = dr.GetString("name"),

                           }).ToList();
            }
            return profile;
        }

        /// <summary>
        /// Gets the user list.
        /// </summary>
        /// <returns>List&lt;Model.Utility.ComboboxCollection&gt;.</returns>
        public List<Model.Utility.ComboboxCollection> getUserList()
        {
            List<Model.Utility.ComboboxCollection> lstUser = null;
            DataAccessLayer.Utility.dalMultiCastMenu objUser = new DataAccessLayer.Utility.dalMultiCastMenu(CurModUser);
            // Same user query as getAllUserDetail, but here the raw list is returned, and it is
            // null when no user rows exist.
            DataTable dtUserList = objUser.getAllUser();
            if (dtUserList == null)
                Model.ExceptionFormating.SendMessage("User Details Record not Found");
            else if (dtUserList.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("User Details Record not Found");
           
            else
            {
                lstUser = (from dr in dtUserList.Rows.Cast<DataRow>()
                           select new Model.Utility.ComboboxCollection
                           {
                               // Each username becomes a combo item's display text; no value
                               // member is set.
                               DisplyMember = dr.GetString("username"),

                           }).ToList();
                
            }
            return lstUser;
        }

        /// <summary>
        /// Gets all user detail.
        /// </summary>
        /// <returns>Model.Settings.modZipClass.</returns>
        public Model.Settings.modZipClass getAllUserDetail()
        {
            List<Model.Utility.ComboboxCollection> lstUser = null;
            DataAccessLayer.Utility.dalMultiCastMenu objUser = new DataAccessLayer.Utility.dalMultiCastMenu(CurModUser);
            DataTable dtUsers = objUser.getAllUser();
            if (dtUsers == null)
                Model.ExceptionFormating.SendMessage("Record not Found");
            else if (dtUsers.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Record not Found");
            else
            {
                
                lstUser = (from dr in dtUsers.Rows.Cast<DataRow>()
                           select new Model.Utility.ComboboxCollection
                           {
                               DisplyMember = dr.GetString("username"),

                           }).ToList();


            }
            // When no users exist, lstUser is still null here, and that null is what gets zipped.
            return bllBase.ZipWithSerialization(lstUser);

        }
        #region FillUserDetails
        /// <summary>
        /// Fills the user details.
        /// </summary>
        /// <param name="dt">The dt.</param>
        /// <returns>Model.Utility.modMultiCastMenu.</returns>
        private Model.Utility.modMultiCastMenu FillUserDetails(DataTable dt)
        {
            List<Model.Utility.modMultiCastMenu> lstUser = null;

            // Every row is mapped, but only the first is returned. Both status flags come from the
            // same Account_Status column.
            lstUser = (from dr in dt.Rows.Cast<DataRow>()
                               select new Model.Utility.modMultiCastMenu
                               {
                                   AccountStatus = GetStatus(dr.GetString("Account_Status")),
                                   IsPasswordExpired = GetAccountExpired(dr.GetString("Account_Status")),
                                   Profile = dr.GetString("Profile"),
                                   Password = dr.GetString("Password"),
                                   ConfirmPassword = dr.GetString("Password"),
                                   UserName = dr.GetString("Username"),
                               }
                            ).ToList();
            // Returns null for an empty table, though getUserDetail only calls this when rows are
            // present.
            if (lstUser != null && lstUser.Count > 0)
                return lstUser.ElementAt(0);
            else return null;
        }
        #endregion


        #region FillMenu

        /// <summary>
        /// Fills the menu.
        /// </summary>
        /// <param name="dt">The dt.</param>
        /// <returns>List&lt;Model.User.modMenu&gt;.</returns>
        private List<Model.User.modMenu> FillMenu(DataTable dt)
        {
            List<Model.User.modMenu> lstMenu = null;
            bool lbIsDisableMask = false;
            // The mask flag is decided once for the whole table: if any row has Cisdisablemask
            // 'Y', every menu item gets IsDisableMask true.
            if (dt.Select("Cisdisablemask='Y'").Count() > 0)
                lbIsDisableMask = true;
            lstMenu = (from dr in dt.Rows.Cast<DataRow>()
                       select new Model.User.modMenu
                       {
                           // MenuName and CControlName both take CCONTROLNAME.
                           MenuCaption = dr.GetString("CCAPTIONPROMPT"),
                           MenuName = dr.GetString("CCONTROLNAME"),
                           IsAuthorized = dr.GetBoolean("Authorized"),
                           MenuIndex = dr.GetInt32("NINDEXNUMBER"),
                           CControlName = dr.GetString("CCONTROLNAME"),
                           VFImport = string.IsNullOrEmpty(dr.GetString("CISIMPORT")) ? false : true,
                           VFAdd = string.IsNullOrEmpty(dr.GetString("CISADD")) ? false : true,
                           VFExport = string.IsNullOrEmpty(dr.GetString("CISEXPORT")) ? false : true,
                           VFEdit = string.IsNullOrEmpty(dr.GetString("CISEDIT")) ? false : true,
                           VFDelete = string.IsNullOrEmpty(dr.GetString("CISDELETE")) ? false : true,
                           VFVerify = string.IsNullOrEmpty(dr.GetString("CISVERIFY")) ? false : true,
                           VFUnVerify = string.IsNullOrEmpty(dr.GetString("CISUNVERIFY")) ? false : true,
                           VFOthers = string.IsNullOrEmpty(dr.GetString("CISOTHER")) ? false : true,
                           CImport = dr.GetString("CISIMPORT"),
                           CAdd = dr.GetString("CISADD"),
                           CExport = dr.GetString("CISEXPORT"),
                           CEdit = dr.GetString("CISEDIT"),
                           CDelete = dr.GetString("CISDELETE"),
                           CVerify = dr.GetString("CISVERIFY"),
                           CUnVerify = dr.GetString("CISUNVERIFY"),
                           COthers = dr.GetString("CISOTHER"),
                           Import = dr.GetString("CISIMPORT") == "Y" ? true : false,
                           Add = dr.GetString("CISADD") == "Y" ? true : false,
                           Export = dr.GetString("CISEXPORT")== "Y" ? true : false,
                           Edit = dr.GetString("CISEDIT")=="Y"? true : false,
                           Delete = dr.GetString("CISDELETE")=="Y"? true : false,
                           Verify = dr.GetString("CISVERIFY")=="Y"? true : false,
                           UnVerify = dr.GetString("CISUNVERIFY")=="Y"? true : false,
                           Others = dr.GetString("CISOTHER")=="Y"? true : false,
                           IsDisableMask = lbIsDisableMask,
                       }
                            ).ToList();
            return lstMenu;
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns>System.String.</returns>
        private string GetStatus(string status)
        {
            // Only exact, case-sensitive matches count. LOCKED, EXPIRED and EXPIRED & LOCKED give
            // "Y", so an account that is expired but not locked is flagged too; any other text
            // gives "N".
            if (status == "LOCKED" || status == "EXPIRED & LOCKED" || status == "EXPIRED")
                return "Y";
            else
                return "N";
        }

        /// <summary>
        /// Gets the account expired.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns>System.String.</returns>
        private string GetAccountExpired(string status)
        {
            // Only the two statuses containing EXPIRED give "Y"; LOCKED alone gives "N".
            if (status == "EXPIRED" || status == "EXPIRED & LOCKED")
                return "Y";
            else
                return "N";
        }
        #endregion
        #region Insert/Update Operation 
        /// <summary>
        /// Inserts the update user details.
        /// </summary>
        /// <param name="modMultiMenu">The mod multi menu.</param>
        /// <param name="modMenu">The mod menu.</param>
        /// <returns>System.String.</returns>
        public string InsertUpdateUserDetails(Model.Utility.modMultiCastMenu modMultiMenu, Model.User.modMenu modMenu)
        {
            DataAccessLayer.Utility.dalMultiCastMenu objMenu = new DataAccessLayer.Utility.dalMultiCastMenu(CurModUser);
            // User details are saved first; the menu save runs only if HasError finds no error in
            // that result.
            string error = objMenu.InsertUpdateUserDetails(modMultiMenu);
            if (Model.ExceptionFormating.HasError(error))
                Model.ExceptionFormating.SendException(error);
            else if (Model.ExceptionFormating.HasError(error = objMenu.InsertUpdateMenuDetails(modMenu)))
                Model.ExceptionFormating.SendException(error);

            // The first two characters of the status text are dropped before returning. A string
            // shorter than two characters makes Substring throw ArgumentOutOfRangeException.
            return error.Substring(2);
        }

        /// <summary>
        /// Inserts the update menu details.
        /// </summary>
        /// <param name="modMenu">The mod menu.</param>
        /// <returns>System.String.</returns>
        public string InsertUpdateMenuDetails(Model.User.modMenu modMenu)
        {
            // Saves menu rights on their own, without touching user details.
            string error = new DataAccessLayer.Utility.dalMultiCastMenu(CurModUser).InsertUpdateMenuDetails(modMenu);
            if (Model.ExceptionFormating.HasError(error))
                Model.ExceptionFormating.SendException(error);
            // Same trimming as InsertUpdateUserDetails: the first two characters are removed from
            // the status text.
            return error.Substring(2);
        }
        #endregion
    }
}
