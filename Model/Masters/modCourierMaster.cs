/*
 * Plain [Serializable] holder with no logic: a courier's code, name, three address lines, city,
 * state, country, zip, two phones, fax, email and contact person with designation.
 */
using System;

namespace Model.Masters
{
    [Serializable]
    public class modCourierMaster
    {
        /// <summary>
        /// Every member is a string, so both empty and null are possible, and nothing here tells
        /// them apart.
        /// </summary>
        public string CCOURIERCODE { get; set; }
        public string CCOURIERNAME { get; set; }
        public string CCOURIERADDRESS1 { get; set; }
        public string CCOURIERADDRESS2 { get; set; }
        public string CCOURIERADDRESS3 { get; set; }
        public string CCOURIERCITY { get; set; }
        public string CCOURIERSTATE { get; set; }
        public string CCOURIERCOUNTRY { get; set; }
        public string CCOURIERZIP { get; set; }
        public string CCOURIERPHONE1 { get; set; }
        public string CCOURIERPHONE2 { get; set; }
        public string CCOURIERFAX { get; set; }
        public string CCOURIEREMAIL { get; set; }
        public string CCOURIERCONTACTPERSONNAME { get; set; }
        public string CCOURIERCONTACTPERSONDESG { get; set; }
    }
}
