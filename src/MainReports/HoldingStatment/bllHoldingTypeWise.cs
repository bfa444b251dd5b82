/*
 * Supplies the holding-statement search lists and the holding-type-wise report. Each method
 * creates a dalHoldingTypeWise for the current user, reads one DataTable, maps its rows to
 * HoldingTypeWiseParam or modHoldingTypeWise objects and serializes the list with
 * Serialization.Server.Serialize. getSearchPanelDetails combines the client BO ID list and the
 * ISIN list under the keys "BOID" and "ISIN" in one zipped ListContainer, while the getParticular
 * methods look up a single BO ID or ISIN code. Except in getHoldingType, a missing or empty table
 * leaves the list null and reports a message through ExceptionFormating.SendMessage, and that null
 * list is what gets serialized if the call returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.Settings;
using Model.MainReports.HoldingStatment;
using Model.MainReports.ClientWiseDetails;
using DataAccessLayer.MainReports.HoldingStatment;
using System.Data;

namespace BusinessLogicLayer.MainReports.HoldingStatment
{
    /// <summary>
    /// Sealed. Its only state is the user in CurModUser, which is passed to each dalHoldingTypeWise
    /// it creates.
    /// </summary>
    public sealed class bllHoldingTypeWise
    {
        Model.User.modUsers jw;
        public Model.User.modUsers CurModUser
        {
            get { return jw; }
            set { jw = value; }
        }
         public bllHoldingTypeWise(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

         /// <summary>
         /// AllowIndexing is switched on before entries are added under the keys "BOID" and "ISIN".
         /// Each entry is already a serialized modZipClass from getClientBOID or getISIN, and the
         /// whole container is then zipped again by bllBase.ZipListContainer.
         /// </summary>
         public modZipClass getSearchPanelDetails()
        {
            ListContainer objListContainer = new ListContainer();
            objListContainer.AllowIndexing = true;
            objListContainer.Add("BOID", getClientBOID()); objListContainer.Add("ISIN", getISIN());
            return bllBase.ZipListContainer(objListContainer);
        }


         /// <summary>
         /// Lists client BO IDs with their names as HoldingTypeWiseParam items in CBOID and
         /// CBONAME. The list is declared null and is only filled when rows exist.
         /// </summary>
         public modZipClass getClientBOID()
         {
             List<HoldingTypeWiseParam> lstclientboiddetails = null;
             dalHoldingTypeWise dalholdingtypewise = new dalHoldingTypeWise(CurModUser);
             DataTable dtboiddetails = dalholdingtypewise.getClientBOID();
             if (dtboiddetails == null || dtboiddetails.Rows.Count == 0)
             {
                 ExceptionFormating.SendMessage("Client BOID not Found");            
             }
             else
             {
                 lstclientboiddetails = (from DataRow dr in dtboiddetails.Rows
                                   select new HoldingTypeWiseParam
                                   {
                                       CBOID = dr.GetString("cclientboid"),
                                       CBONAME = dr.GetString("cclientname")
                                   }).ToList();
             }
             return Serialization.Server.Serialize(lstclientboiddetails);
         }
        /// <summary>
        /// Same pattern as getClientBOID but for ISINs, taking the short-name column cisinshortname
        /// as CISINNAME.
        /// </summary>
        public modZipClass getISIN()
        {
            List<modHoldingTypeWise> lstisindetails = null;
            dalHoldingTypeWise dalholdingtypewise = new dalHoldingTypeWise(CurModUser);
            DataTable dtisindetails = dalholdingtypewise.getISIN();
            if (dtisindetails == null || dtisindetails.Rows.Count == 0)
            {
                ExceptionFormating.SendMessage("ISIN not Found");
            }
            else
            {
                lstisindetails = (from DataRow dr in dtisindetails.Rows
                                  select new modHoldingTypeWise
                                  {
                                      CISINCODE = dr.GetString("cisincode"),
                                      CISINNAME = dr.GetString("cisinshortname")
                                  }).ToList();
            }
            return Serialization.Server.Serialize(lstisindetails);
        }

        /// <summary>
        /// Looks up the ISIN code passed in. The rows map exactly as in getISIN, and the result is
        /// a list holding one item per returned row.
        /// </summary>
        public modZipClass getParticularISIN(string CISINCODE)
        {
            List<modHoldingTypeWise> lstisindetails = null;
            dalHoldingTypeWise dalholdingtypewise = new dalHoldingTypeWise(CurModUser);
            DataTable dtisindetails = dalholdingtypewise.getParticularISIN(CISINCODE);
            if (dtisindetails == null || dtisindetails.Rows.Count == 0)
            {
                ExceptionFormating.SendMessage("ISIN not Found");
            }
            else
            {
                lstisindetails = (from DataRow dr in dtisindetails.Rows
                                  select new modHoldingTypeWise
                                  {
                                      CISINCODE = dr.GetString("cisincode"),
                                      CISINNAME = dr.GetString("cisinshortname")
                                  }).ToList();
            }
            return Serialization.Server.Serialize(lstisindetails);
        }


        /// <summary>
        /// BO ID counterpart of getParticularISIN: the CCLIENTBOID passed in goes to the data
        /// layer, and the returned rows map as in getClientBOID.
        /// </summary>
        public modZipClass getParticularBOID(string CCLIENTBOID)
        {
            List<HoldingTypeWiseParam> lstparticularclientboiddetails = null;
            dalHoldingTypeWise dalholdingtypewise = new dalHoldingTypeWise(CurModUser);
            DataTable dtparticularboiddetails = dalholdingtypewise.getParticularBOID(CCLIENTBOID);
            if (dtparticularboiddetails == null || dtparticularboiddetails.Rows.Count == 0)
            {
                ExceptionFormating.SendMessage("Client BOID not Found");
            }
            else
            {
                lstparticularclientboiddetails = (from DataRow dr in dtparticularboiddetails.Rows
                                             select new HoldingTypeWiseParam
                                             {
                                                 CBOID = dr.GetString("cclientboid"),
                                                 CBONAME = dr.GetString("cclientname")
                                             }).ToList();
            }
            return Serialization.Server.Serialize(lstparticularclientboiddetails);
        }


        /// <summary>
        /// Maps each holding type's integer nholdingtype code to CHOLDINGTYPE and its description
        /// to CHOLDINGTYPEDESC.
        /// </summary>
        public modZipClass getHoldingType()
        {
            List<HoldingTypeWiseParam> lstholdingtypedetails = null;
            dalHoldingTypeWise dalholdingtypewise = new dalHoldingTypeWise(CurModUser);
            DataTable dtholdingtype = dalholdingtypewise.getHoldingType();
            lstholdingtypedetails = (from DataRow dr in dtholdingtype.Rows
                                     select new HoldingTypeWiseParam
                                     {
                                         CHOLDINGTYPE = dr.GetInt32("nholdingtype"),
                                         CHOLDINGTYPEDESC = dr.GetString("choldingtypedescription")
                                     }).ToList();
            return Serialization.Server.Serialize(lstholdingtypedetails);
        }

        /// <summary>
        /// Returns the holding rows matching the filters in vHoldingTypeWiseParam, one
        /// modHoldingTypeWise per row with client, ISIN, holding amounts, status and grouping
        /// codes.
        /// </summary>
        public modZipClass getHoldingTypeDetails(HoldingTypeWiseParam vHoldingTypeWiseParam)
        {

            List<modHoldingTypeWise> lstholdingdetails = null;
            dalHoldingTypeWise dalholdingtypewise = new dalHoldingTypeWise(CurModUser);
            DataTable dtholdingdetails = dalholdingtypewise.getHoldingTypeDetails(vHoldingTypeWiseParam);
            if (dtholdingdetails == null || dtholdingdetails.Rows.Count == 0)
            {
                ExceptionFormating.SendMessage("Details not Found");
            }
            else
            {
                // Quantity, closing rate and holding value are read with GetString into the string
                // properties CHOLDINGQTY, CHOLDINGRATE and CHOLDINGAMT rather than as numbers. The
                // sub-status column is named CUSTOMERSUBSTATUS without the leading C its
                // neighbours have, so each name here has to match the query's columns exactly.
                lstholdingdetails = (from DataRow dr in dtholdingdetails.Rows
                                     select new modHoldingTypeWise
                                     {
                                         CBOID = dr.GetString("CCLIENTBOID"),
                                         CBONAME = dr.GetString("CCLIENTNAME"),
                                         CHOLDINGTYPEDESC = dr.GetString("CHOLDINGTYPEDESCRIPTION"),
                                         CISINCODE = dr.GetString("CISINCODE"),
                                         CISINNAME = dr.GetString("CISINNAME"),
                                         CHOLDINGQTY = dr.GetString("NQTY"),
                                         CHOLDINGRATE = dr.GetString("NCLOSINGRATE"),
                                         CHOLDINGAMT = dr.GetString("NHOLDINGVALUE"),
                                         CSTATUS = dr.GetString("CCUSTOMERSTATUS"),
                                         CSUBSTATUS = dr.GetString("CUSTOMERSUBSTATUS"),
                                         CCLIENTSTATUS = dr.GetString("CDPSTATUSDESCRIPTION"),
                                         CCLIENTCATEGORY = dr.GetString("CCUSTOMERCATEGORY"),
                                         CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                         CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                         CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                                         CGROUPCODE = dr.GetString("CGROUPCODE")
                                     }).ToList();
            }
            return Serialization.Server.Serialize(lstholdingdetails);
        }
    }
}
