/*
 * Passes grid layout requests for the current user through to the layout data-access class and
 * shapes what comes back. Each public method builds a fresh GridControlLayoutDAL from CurModUser,
 * the user given to the constructor, and calls one or two of its methods. Results are returned as
 * raw bytes, as nothing, or as a serialized list. Saved layouts listed for a key are mapped to
 * GridControlLayoutSC objects by FillUserDefaultLayoutConfig and serialized without compression.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model.Settings;

namespace BusinessLogicLayer
{
    public sealed class GridControlLayoutBLL
    {
        /// <summary>
        /// The user passed to every GridControlLayoutDAL this class creates; the constructor sets
        /// it, and the CurModUser property can replace it later.
        /// </summary>
        private Model.User.modUsers _CurModUser;

        public Model.User.modUsers CurModUser
        {
            get
            {
                return _CurModUser;
            }
            set
            {
                _CurModUser = value;
            }
        }

        public GridControlLayoutBLL(Model.User.modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// Dispatches on the exact, case-sensitive action text: "Add" saves the layout and "Delete"
        /// removes it. Any other value, including null or "add", leaves storage untouched.
        /// </summary>
        public string OperateLayoutConfig(Model.GridControlLayoutSC vUserConfigSC, string vUact, Model.User.modUsers oUser)
        {
            string ReturnMessage = string.Empty;
            DataAccessLayer.GridControlLayoutDAL objLayoutConfigDAL = null;
            objLayoutConfigDAL = new DataAccessLayer.GridControlLayoutDAL(this.CurModUser);
            if (vUact == "Add")
            {
                objLayoutConfigDAL.AddUserLayoutConfig(vUserConfigSC);
            }
            else if (vUact == "Delete")
            {
                objLayoutConfigDAL.DeleteUserLayoutConfig(vUserConfigSC);
            }
            return ReturnMessage;
        }

        public void ClearAllDefaultLayoutConfig(string vKey, Model.User.modUsers oUser)
        {
            DataAccessLayer.GridControlLayoutDAL objLayoutConfigDAL = null;
            objLayoutConfigDAL = new DataAccessLayer.GridControlLayoutDAL(this.CurModUser);
            objLayoutConfigDAL.ClearAllDefaultLayoutConfig(vKey);
            return;
        }

        /// <summary>
        /// The stored layout bytes are read first, and only then is UpdateDefaultLayoutConfig
        /// called with the same criteria, so the returned bytes come from the read made before the
        /// update.
        /// </summary>
        public byte[] GetUserLayoutConfig(Model.GridControlLayoutSC vGridControlLayoutSC, Model.User.modUsers oUser)
        {
            byte[] Tobytes = null;
            DataAccessLayer.GridControlLayoutDAL objLayoutConfigDAL = null;
            objLayoutConfigDAL = new DataAccessLayer.GridControlLayoutDAL(this.CurModUser);
            Tobytes = objLayoutConfigDAL.GetLayoutConfigStream(vGridControlLayoutSC);
            objLayoutConfigDAL.UpdateDefaultLayoutConfig(vGridControlLayoutSC);
            return Tobytes;
        }

        public byte[] LoadDefaultLayout(string vKey, Model.User.modUsers oUser)
        {
            byte[] Tobytes = null;
            DataAccessLayer.GridControlLayoutDAL objLayoutConfigDAL = null;
            objLayoutConfigDAL = new DataAccessLayer.GridControlLayoutDAL(this.CurModUser);
            System.Data.DataTable dtbl = objLayoutConfigDAL.LoadDefaultLayout(vKey);
            return Tobytes;
        }

        /// <summary>
        /// Loads every layout row for vKey and maps each one to a GridControlLayoutSC. The list
        /// goes to bllBase.SerializationWithoutZip, not to a zipped form.
        /// </summary>
        public Model.Settings.modZipClass GetUserAllLayoutConfig(string vKey, Model.User.modUsers oUser)
        {
            List<Model.GridControlLayoutSC> objList = null;
            DataAccessLayer.GridControlLayoutDAL objLayoutConfigDAL = null;
            objLayoutConfigDAL = new DataAccessLayer.GridControlLayoutDAL(this.CurModUser);
            System.Data.DataTable dtbl = new System.Data.DataTable();
            dtbl = objLayoutConfigDAL.GetAllLayoutConfigDetails(vKey);
            objList = FillUserDefaultLayoutConfig(dtbl);
            return bllBase.SerializationWithoutZip(objList);
        }

        private static List<Model.GridControlLayoutSC> FillUserDefaultLayoutConfig(System.Data.DataTable dtGridControlLayout)
        {
            List<Model.GridControlLayoutSC> LstGridControlLayout = null;
            // A null table yields a null list, and that null is still handed to the serializer. An
            // empty table yields an empty list.
            if (dtGridControlLayout == null)
                return null;
            LstGridControlLayout = (from dr in dtGridControlLayout.Rows.Cast<System.Data.DataRow>()
                                    select new Model.GridControlLayoutSC
                                    {
                                        // Only the exact string "Y" marks a layout as the default;
                                        // "y", "N" and an empty value all map to false.
                                        ISDEFAULT = (dr.GetString("CDEFAULT") == "Y" ? true : false),
                                        NLAYOUTID = dr.GetInt32("NLAYOUTID"),
                                        CLAYOUTDESCRIPTION = dr.GetString("CLAYOUTDESCRIPTION"),
                                        CLAYOUTNAME = dr.GetString("CLAYOUTNAME")
                                    }).ToList();
            return LstGridControlLayout;
        }
    }
}
