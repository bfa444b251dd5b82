/*
 * Extension methods that let any result, byte array or list call the serialise, zip, image and
 * DataTable helpers directly; each forwards its arguments unchanged.
 */
using System.Collections.Generic;
using System.Data;
using Model.Settings;

namespace BusinessLogicLayer
{
    /// <summary>
    /// The bllBase serialise and zip helpers as extension methods on a result.
    /// </summary>
    public static class SerializationExtension
    {
        /// <summary>
        /// Serialize alone skips bllBase and goes straight to Serialization.Server.
        /// </summary>
        public static modZipClass Serialize(this object Content) { return Serialization.Server.Serialize(Content); }
        public static modZipClass SerializationWithoutZip(this object Content) { return bllBase.SerializationWithoutZip(Content); }
        public static modZipClass ZipWithSerialization(this object Content) { return bllBase.ZipWithSerialization(Content); }
        public static byte[] ConvertImageToByteArray(this byte[] oImageByte, System.Drawing.Imaging.ImageFormat formatOfImage) { return bllBase.ConvertImageToByteArray(oImageByte, formatOfImage); }
        public static DataTable ConvertListToDataTable<TSource>(this IList<TSource> vListData, string vExcludeColumn = "") { return bllHelper.ConvertListToDataTable(vListData, vExcludeColumn); }
    }
}
