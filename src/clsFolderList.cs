using Aspose.Email.Storage.Pst;

namespace SellaRex
{
    /// <summary>
    /// One folder of a source file. FullPath is the file path, "\" and the folder's path in the
    /// file, the same text that the screens' folder trees give as a node's FullPath.
    /// </summary>
    public class clsFolderList
    {
        public string FullPath { get; set; }
        public FolderInfo folderInfo { get; set; }
    }
}
