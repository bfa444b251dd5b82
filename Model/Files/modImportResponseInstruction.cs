/*
 * Holds one instruction response row; LineNo is a string, so sorting rows by it as text puts "10"
 * before "2".
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportResponseInstruction
    {
        public string LineNo { get; set; }
        public string InstructionID { get; set; }
        public string ISINName { get; set; }
        public string ISINCode { get; set; }
        public string IntRefNo { get; set; }
        public string Result { get; set; }
    }
}
