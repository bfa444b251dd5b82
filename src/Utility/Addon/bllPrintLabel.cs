/*
 * Fetches address-label data for printing: the client addresses matching a modPrintLabelParam and
 * the stored label layout, both from one dalPrintLabels built with the constructor's user. Both
 * tables become lists placed in a ListContainer, client list first. The container is serialized
 * with Serialization.Server.Serialize rather than bllBase.ZipWithSerialization, and a branch hit
 * log records both list counts for branch logins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Serialization;
using Model.User;
using Model;
using DataAccessLayer;
using Model.Utility.Addon;
using System.Reflection;
namespace BusinessLogicLayer.Utility.Addon
{
  public  class bllPrintLabel
    {
      public bllPrintLabel(Model.User.modUsers oUSer)
      {
          CurrUSer = oUSer;
      }

      Model.User.modUsers _CurUser;

      /// <summary>
      /// Private, so the user can be set only through the constructor.
      /// </summary>
      private Model.User.modUsers CurrUSer
      {
          get { return _CurUser; }
          set { _CurUser = value; }
      }

      public Model.Settings.modZipClass getPrintLabelDetails(Model.Utility.Addon.modPrintLabelParam modParam)
      {
          ListContainer _lstContainer = new ListContainer();
          DataAccessLayer.Utility.Addon.dalPrintLabels dObj = new DataAccessLayer.Utility.Addon.dalPrintLabels(CurrUSer);
          // Both queries run before either result is checked.
          DataTable dt=dObj.getPrintLabelDetails(modParam);

          DataTable dtDetails = dObj.getLabelFormat();
          // Each empty result goes to SendException separately: missing clients and a missing
          // layout report different messages.
          if (dt == null || dt.Rows.Count == 0)
              ExceptionFormating.SendException("No records found.");
          if (dtDetails == null || dtDetails.Rows.Count == 0)
              ExceptionFormating.SendException("Format details not found.");

          List<modPrintLabel> lstmod = dt.Rows.Cast<DataRow>().
                  Select(dr => new modPrintLabel()
                    {
                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                        CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                        CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                        CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                        CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                        CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                        CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                    }).ToList();
          _lstContainer.Add(lstmod);


          // Layout rows reuse the parameter type modPrintLabelParam, carrying the label grid's
          // rows and columns, label height and width, column and row margins, and CPRINTBOID.
          List<modPrintLabelParam> lstmodFormat = dtDetails.Rows.Cast<DataRow>().
                 Select(dr => new modPrintLabelParam()
                 {
                     NLABELROWS = dr.GetInt32("NLABELROWS"),
                     NLABELCOLS = dr.GetInt32("NLABELCOLS"),
                     NLABELHEIGHT = dr.GetInt32("NLABELHEIGHT"),
                     NLABELWIDTH = dr.GetInt32("NLABELWIDTH"),
                     NCOLMARGIN = dr.GetInt32("NCOLMARGIN"),
                     NROWMARGIN = dr.GetInt32("NROWMARGIN"),
                     CPRINTBOID= dr.GetString("CPRINTBOID"),

                 }).ToList();
          _lstContainer.Add(lstmodFormat);

          if (CurrUSer.IsBranchLogin)
          {
              //Branch hit logging, only for branch logins
              string strMsg;
               // Two three-line blocks, client list then format list, each with the method name,
               // list type and count.
               strMsg = string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstmod.GetType().FullName, lstmod.Count);
              strMsg += string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstmodFormat.GetType().FullName, lstmodFormat.Count); 
              bllHelper.WriteBranchHitLog(CurrUSer.LoginName,strMsg);
          };
          return Serialization.Server.Serialize(_lstContainer);
      }
    }
}
