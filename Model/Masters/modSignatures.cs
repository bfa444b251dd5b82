/*
 * Three serializable records of signature data: a POA's scanned signature image, a corporate
 * signatory with activation date, minimum signatory count and id, and an authorised signatory with
 * category, reference and an NORDER number.
 */
using System;

namespace Model.Masters
{
    [Serializable]
    public class modPOASignature
    {
        public string cPoaId { get; set; }
        public string cPoaName { get; set; }
        public string cSignatureId { get; set; }
        /// <summary>
        /// The whole image array lives in the object and goes with it whenever it is serialized.
        /// </summary>
        public byte[] bScannedImage { get; set; }
    }

    [Serializable]
    public class modCorporateSignature
    {
        public string CSIGNATORYNAME { get; set; }
        public string CSIGNATURETYPE { get; set; }
        public DateTime DSIGNATORYACTIVATIONDATE { get; set; }
        public byte[] PSCANNEDIMAGE { get; set; }
        public int NMINIMUMNOOFSIGNATORY { get; set; }
        public int NSIGNATORYID { get; set; }
    }

    [Serializable]
    public class modAuthoriseSign
    {
        public string CSIGNCATEGORY { get; set; }
        public int NREFERENCENO { get; set; }
        public string CSIGNATORYNAME { get; set; }
        public string CREFERENCE { get; set; }
        public int NORDER { get; set; }
    }
}
