using System.Collections.Generic;

namespace SellaRex
{
    /// <summary>
    /// One source PST/OST file added in the main window, with its folders and the mailbox it is
    /// mapped to.
    /// </summary>
    public class sourceFileList
    {
        public string FilePath { get; set; }
        /// <summary>
        /// The file name without its extension.
        /// </summary>
        public string FileName { get; set; }
        public List<clsFolderList> FolderList { get; set; }
        public string Mailbox { get; set; }
        public string Status { get; set; }
    }
}
