/*
 * Holds one DIS response line: serial number, status and reason, all as text.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class DISResponse
    {
        public string CSERIALNO { get; set; }
        public string CSTATUS { get; set; }
        public string CREASON { get; set; }
    }
}
