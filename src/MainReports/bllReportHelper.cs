/*
 * Writes the logo image stored in the database for the current user's DPID to a file at the path
 * bllBase.getLogoPath gives for that DPID, so report code can read the logo from disk. The user
 * set in the constructor supplies both the DPID and the data access context; nothing is written
 * when the query returns no table or no rows.
 */
using System;
using Model.Settings;
using Model.User;
using DataAccessLayer;
using System.Data;



using Model.MainReports;


namespace BusinessLogicLayer.MainReports
{
    public class bllReportHelper
    {
        private Model.User.modUsers modUsers;
        public modUsers CurModUser
        {
            get { return modUsers; }
            set { modUsers = value; }
        }
        public bllReportHelper(modUsers curModUser)
        {
            this.CurModUser = curModUser;
        }

        public void getLogo()
        {
            // Any exception from the lookup or the file writes is caught below and discarded, so
            // the caller gets no signal either way.
            try
            {
                string DpId = Convert.ToString(CurModUser.DPID);
                string url = bllBase.getLogoPath(DpId);
                dalLogin dLogin = new dalLogin(CurModUser);
                DataTable plogo = dLogin.getLogo();
                if (plogo != null)
                {
                    if (plogo.Rows.Count > 0)
                    {
                        byte[] b = LDMethodFactory.IsDBNullByte(plogo.Rows[0]["plogo"]);
                        // FileMode.CreateNew throws if the file already exists, so an existing
                        // file is deleted first and is then fully replaced by the new bytes.
                        if (System.IO.File.Exists(url) == false)
                        {
                            using (System.IO.FileStream newFile = new System.IO.FileStream(url, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write))
                            {
                                newFile.Write(b, 0, b.Length);
                            }
                        }
                        else
                        {
                            System.IO.File.Delete(url);
                            using (System.IO.FileStream newFile = new System.IO.FileStream(url, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write))
                            {
                                newFile.Write(b, 0, b.Length);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
