/*
 * Reads and saves state master rows, each with its GST state code, tax percentages,
 * union-territory marker, GST number and default flag. getStateMasterDetails maps the table
 * returned by dalStateMaster and serializes it without zipping. SaveStateMasterDetails passes one
 * entry to ConfigureStateMaster and returns its string.
 */
using Model.Masters;
using Model.Helper;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Model.Settings;
using Model.User;
using DataAccessLayer.Masters;
namespace BusinessLogicLayer.Masters
{
    public class bllStateMaster
    {
        modUsers _modUsers;
        public modUsers CurModUser
        {
            get { return _modUsers; }
            set { _modUsers = value; }
        }
        public bllStateMaster(modUsers oUser)
        {
            CurModUser = oUser;
        }
        public modZipClass getStateMasterDetails()
        {
            List<modStateMaster> lst = new List<modStateMaster>();
            DataTable dt = new DataTable();

            dalStateMaster dalStateMaster = new dalStateMaster(CurModUser);
            dt = dalStateMaster.getStateMasterDetails();
            // No empty-table check is made, so zero rows give an empty list, which is still
            // serialized.
            lst = (from dr in dt.Rows.Cast<DataRow>()
                   select new modStateMaster
                   {
                       NSTATECODE = dr.GetInt32("NSTATECODE"),
                       CSTATENAME = dr.GetString("CSTATENAME"),
                       CGSTSTATECODE = dr.GetString("CGSTSTATECODE"),
                       NCGSTPERCENT = dr.GetDouble("NCGSTPERCENT"),
                       NSGSTPERCENT = dr.GetDouble("NSGSTPERCENT"),
                       NIGSTPERCENT = dr.GetDouble("NIGSTPERCENT"),
                       NUGSTPERCENT = dr.GetDouble("NUGSTPERCENT"),
                       NUNIONTERRITORY = dr.GetInt32("NUNIONTERRITORY"),
                       CGSTNUMBER = dr.GetString("CGSTNUMBER"),
                       Csetasdefault = dr.GetString("Csetasdefault") == "Y" ? true : false

                   }).ToList();
            return bllBase.SerializationWithoutZip(lst);
        }

        public string SaveStateMasterDetails(modStateMaster mmodStateMaster)
        {
            dalStateMaster _dalStateMaster = new dalStateMaster(CurModUser);
            string result = _dalStateMaster.ConfigureStateMaster(mmodStateMaster);
            return result;
        }

    }

}
