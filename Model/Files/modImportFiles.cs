/*
 * Describes one import job: a modTypes.ImportTypes value together with file name, source file,
 * file time and server output location strings.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportFiles
    {
        public modTypes.ImportTypes FileType { get; set; }
        public string icfilename { get; set; }
        public string icsrcfile { get; set; }
        public string icfiletime { get; set; }
        public string iServerOutPutLocation { get; set; }
    }
}
