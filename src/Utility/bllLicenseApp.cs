using System;

namespace BusinessLogicLayer.Utility
{
    /// <summary>
    /// Updates the licence of a company.
    /// </summary>
    public class bllLicenseApp
    {
        Model.User.modUsers _CurModUser = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="bllLicenseApp"/> class.
        /// </summary>
        /// <param name="user">The user.</param>
        public bllLicenseApp(Model.User.modUsers user)
        {
            CurModUser = user;
        }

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
        /// Updates the license.
        /// </summary>
        /// <param name="vDPID">The v DPID.</param>
        /// <param name="company">The company licence data.</param>
        /// <returns>System.Int32.</returns>
        public int UpdateLicense(string vDPID, byte[] company)
        {
            DataAccessLayer.Utility.dalCreateCompany objUser = new DataAccessLayer.Utility.dalCreateCompany(CurModUser);

            int ret = objUser.UpdateLic(vDPID, company);

            // Only a result of exactly 1 counts as success. A 0, a negative value or anything
            // above 1 goes to the error message.
            if (ret != 1)
                Model.ExceptionFormating.SendException("Has Some Error in Updating License Files");
            return ret;
        }
    }
}
