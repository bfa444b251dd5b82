/*
 * Serves POA-to-client mapping exports and signature images through dalExportPOAClientMapping,
 * which each call creates from CurModUser. getExportPOAClientMappingDetails maps every row to a
 * mapping model and zips the list directly, without a ListContainer. getSignature pairs the POA's
 * scanned image with the client's image from getBOSignature, converting both to PNG bytes. It then
 * serializes the first pair without compression. getExportPOAClientMappingList hands its filter to
 * the data layer and returns the resulting string.
 */
#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.User;
using Model.Settings;
using Model.Files;
using Model.Masters;
using DataAccessLayer;
using System.Data;

#endregion
namespace BusinessLogicLayer
{
    public sealed class bllExportPOAClientMapping
    {
        /// <summary>
        /// User passed to every data-access object created in this class.
        /// </summary>
        public modUsers CurModUser { get; set; }

        public bllExportPOAClientMapping(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// With no rows only the message is sent; the empty list is still zipped and returned.
        /// </summary>
        public modZipClass getExportPOAClientMappingDetails(modExportPOAClientMapping modExportPOAClientMapping)
        {
            List<modExportPOAClientMapping> modExpPOAClientMappingList = new List<modExportPOAClientMapping>();
            dalExportPOAClientMapping odalExpPOAClientMappingList = new dalExportPOAClientMapping(this.CurModUser);

            DataTable dt = odalExpPOAClientMappingList.getExportPOAClientMappingDetails(modExportPOAClientMapping);

            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not found");

            modExpPOAClientMappingList = dt.Rows.Cast<DataRow>().Select(dr => new modExportPOAClientMapping
            {
                AddDel = dr.GetString("ADDDELFLAG"),
                BOID = dr.GetString("CCLIENTBOID"),
                ClientName = dr.GetString("CCLIENTNAME"),
                Holder = dr.GetString("HOLDERFLAG"),
                Maker = dr.GetString("CMAKER"),
                POAID = dr.GetString("CPOAID"),
                POAName = dr.GetString("CPOANAME"),
                POAType = dr.GetString("POATYPE"),
                N = dr.GetString("'N'"),
                SecondHolder = dr.GetString("CSECONDHOLDER"),
                ThirdHolder = dr.GetString("CTHIRDHOLDER")
            }).ToList();

            return bllBase.ZipWithSerialization(modExpPOAClientMappingList);
        }

        /// <summary>
        /// Returns null when no POA signature rows were mapped, otherwise the first mapped item
        /// serialized without zipping. BOID is used only to fetch the client image.
        /// </summary>
        public modZipClass getSignature(string POAID, string BOID)
        {
            List<modExportPOAClientMapping> modExpPOAClientMappingList = new List<modExportPOAClientMapping>();
            dalExportPOAClientMapping odalExpPOAClientMappingList = new dalExportPOAClientMapping(this.CurModUser);

            DataTable dt = odalExpPOAClientMappingList.getPOASignature(POAID);

            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not found");

            // A null image column is passed on as null to the PNG conversion. getBOSignature runs
            // its own query for every POA row, even though only the first item is returned.
            modExpPOAClientMappingList = dt.Rows.Cast<DataRow>().Select(dr => new modExportPOAClientMapping
            {
                POASignature = bllBase.ConvertImageToByteArray(dr["pscannedimage"] != DBNull.Value ? (byte[])dr["pscannedimage"] : null, System.Drawing.Imaging.ImageFormat.Png),
                BOSignature = getBOSignature(BOID)
            }).ToList();

            return modExpPOAClientMappingList.Count == 0 ? null : bllBase.SerializationWithoutZip(modExpPOAClientMappingList.ElementAt(0));
        }

        /// <summary>
        /// Returns the PNG bytes of the first signature row for BOID; any further rows are mapped
        /// but ignored, and at least one row must exist before ElementAt(0).
        /// </summary>
        private byte[] getBOSignature(string BOID)
        {
            List<modExportPOAClientMapping> modExpPOAClientMappingList = new List<modExportPOAClientMapping>();
            dalExportPOAClientMapping odalExpPOAClientMappingList = new dalExportPOAClientMapping(this.CurModUser);

            DataTable dt = odalExpPOAClientMappingList.getBOSignature(BOID);

            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not found");

            modExpPOAClientMappingList = dt.Rows.Cast<DataRow>().Select(dr => new modExportPOAClientMapping
            {
                BOSignature = bllBase.ConvertImageToByteArray(dr["pscannedimage"] != DBNull.Value ? (byte[])dr["pscannedimage"] : null, System.Drawing.Imaging.ImageFormat.Png)
            }).ToList();

            return modExpPOAClientMappingList.ElementAt(0).BOSignature;
        }

        /// <summary>
        /// Passes the filter to the data layer and returns its string unchanged.
        /// </summary>
        public string getExportPOAClientMappingList(modExportPOAClientMapping modExportPOA)
        {
            dalExportPOAClientMapping oDAL = new dalExportPOAClientMapping(this.CurModUser);
            return oDAL.getExportPOAClientMappingList(modExportPOA);
        }
    }
}
