/*
 * Imports items from local personal storage files, opened with Aspose, into Exchange mailboxes
 * through EWS. On load each file is paired with a mailbox by the part of its name before '@', and
 * its folders become a checkable tree. Clicking a file opens a Mapping dialog that can change the
 * pairing. The import button runs LoadData on a BackgroundWorker, which opens each file, walks its
 * checked folders, resolves or creates each destination with CreateFolder and passes the messages
 * to an Import method chosen by their class. currentmailbox, CurrentFolder and the static
 * failedItems counter are rewritten as the run advances, and control updates from the worker go
 * through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Windows.Forms;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using BrightIdeasSoftware;
using MRG.Controls.UI;
using Microsoft.Exchange.WebServices.Data;
using ExchangeFolder = Microsoft.Exchange.WebServices.Data.Folder;
using ExchangeTask = Microsoft.Exchange.WebServices.Data.Task;

namespace SellaRex
{
    /// <summary>
    /// Load, LoadData and ColumnMapping read sourceFileListData, MailBoxList, defaultusername,
    /// exchange_client and tempPath, so these are expected to be set before the form is shown.
    /// </summary>
    public class Office365 : Form
    {
        public Office365()
        {
            InitializeComponent();
        }

        #region "Global Variable"
        /// <summary>
        /// Static, so every instance of this form shares it. The static Import methods for
        /// contacts, appointments, notes and tasks build their items on this service, while
        /// ImportMailItems and CreateFolder use exchange_client. Within this class it is only
        /// constructed, never given credentials or a URL.
        /// </summary>
        public static ExchangeService exservices = new ExchangeService();
        /// <summary>
        /// Items of the current run that could not be read or saved; the static import methods
        /// count theirs here too.
        /// </summary>
        static int failedItems = 0;
        /// <summary>
        /// Destination folder for the source folder LoadData is copying. It is replaced for each
        /// folder and is null when CreateFolder fails.
        /// </summary>
        ExchangeFolder CurrentFolder;
        /// <summary>
        /// ContactCurrentFolder and CalendarCurrentFolder are written by CreateFolder while it
        /// lists folders for a contact or calendar path. Each ends up holding the last folder of
        /// that class seen in those listings.
        /// </summary>
        ExchangeFolder ContactCurrentFolder;
        ExchangeFolder CalendarCurrentFolder;
        ExchangeFolder TaskCurrentFolder;
        ExchangeFolder NotesCurrentFolder;
        /// <summary>
        /// ImportOffice365Server sends items to this folder and does nothing while it is null.
        /// </summary>
        ExchangeFolder CurrentExchangeFolder;
        /// <summary>
        /// Copied from checkBoxRoot when the import starts. When true, CreateFolder first cuts each
        /// source path down to the part after IPM_SUBTREE.
        /// </summary>
        bool migrate_to_root = false;
        public List<string> MailBoxList { get; set; }
        public string usertype { get; set; }
        /// <summary>
        /// Fallback mailbox for files whose name matches no entry in MailBoxList, and the first
        /// value of currentmailbox.
        /// </summary>
        public string defaultusername { get; set; }
        /// <summary>
        /// Every folder node PopulateTreeView creates, in creation order; CheckFolderForSave reads
        /// a folder's checked state from here. Nothing in this class clears it, so each
        /// PopulateTreeView call adds to it.
        /// </summary>
        List<TreeNode> ListTreeNode = new List<TreeNode>();
        string SERVER = "Office365";
        public string errormessage { get; set; }
        public bool connecting_thread { get; set; }
        /// <summary>
        /// Service used for folder lookup and creation and for mail items. CreateFolder skips all
        /// segment work while it is null.
        /// </summary>
        public ExchangeService exchange_client { get; set; }
        public TreeView treeView { get; set; }
        /// <summary>
        /// With SoftwareAs "Demo" or Plan "Personal", LoadData stops each folder after 30 messages.
        /// </summary>
        public string SoftwareAs { get; set; }
        public string DestinationStoreName { get; set; }
        public string SourceOSTPath { get; set; }
        /// <summary>
        /// Shared between files: PopulateTreeView and LoadData each overwrite it with the folder
        /// list of the file they are on.
        /// </summary>
        public List<clsFolderList> FolderList { get; set; }
        public Product pd { get; set; }
        public string Plan { get; set; }
        /// <summary>
        /// Directory for the temporary EML files ImportMailItems writes; a backslash and the file
        /// name are appended to it as given.
        /// </summary>
        public string tempPath { get; set; }
        /// <summary>
        /// Non-null only while a Mapping dialog is open, which keeps ColumnMapping from opening a
        /// second one.
        /// </summary>
        private Mapping mappingForm = null;
        /// <summary>
        /// Storage of the file LoadData is reading. It is the same object as LoadData's local pst
        /// and is disposed after that file, so it cannot be used between files.
        /// </summary>
        Aspose.Email.Storage.Pst.PersonalStorage personalStorage;
        /// <summary>
        /// One entry per source file, with FilePath, FileName, FolderList, Mailbox and Status. The
        /// list view shows these entries, and LoadData updates Status as it goes.
        /// </summary>
        public List<sourceFileList> sourceFileListData { get; set; }
        #endregion

        #region "Window Event Class"
        private void Office365_Load(object sender, EventArgs e)
        {
            try
            {
                // Every entry starts as Pending. An entry with no mailbox gets the first mailbox
                // whose part before '@' equals the file name's part before '@', ignoring case. For
                // example, a file named "sales@old" gives "sales", which matches a mailbox
                // "SALES@new". A file name without '@' is compared whole, so "sales.ost" would not
                // match. A mailbox without '@' gives an empty name and never matches a non-empty
                // one. With no match, the entry falls back to defaultusername.
                foreach (var item in sourceFileListData)
                {
                    item.Status = "Pending";
                    if (string.IsNullOrEmpty(item.Mailbox))
                    {
                        try
                        {
                            bool isaccountmatch = false;
                            string sourcefilename = item.FileName;
                            string[] name = sourcefilename.Split('@');
                            if (name.Count() > 1)
                            {
                                sourcefilename = name[0];
                            }
                            foreach (var mb in MailBoxList)
                            {
                                try
                                {
                                    string destfilename = "";
                                    string[] mbox = mb.Split('@');
                                    if (mbox.Count() > 1)
                                    {
                                        destfilename = mbox[0];
                                    }
                                    if (sourcefilename.ToLower() == destfilename.ToLower())
                                    {
                                        isaccountmatch = true;
                                        item.Mailbox = mb;
                                        break;
                                    }
                                }
                                catch
                                {

                                }
                            }
                            if (!isaccountmatch)
                            {
                                item.Mailbox = defaultusername;
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch {

            }
          

            // currentmailbox starts as the default mailbox, and LoadData later replaces it with
            // each file's mapped mailbox. The tree is built for every folder class and fully
            // expanded before the list shows the files.
            currentmailbox = defaultusername;
            PopulateTreeView("All");
            treeView1.ExpandAll();
            objectListView1.AddObjects(sourceFileListData);
        }
        #endregion

        #region "Method Class"
        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Picks the imageList1 index for a tree node. Tests run in order and the first hit wins;
        /// the Contacts, Calendar, Notes, Journal and Task tests each accept either the name or the
        /// class. So a folder named "Notes" whose class is "IPF.Contact" gets 2, the contacts icon,
        /// because the contact test comes first. "Archive" with "IPF.Task" gets 9, and an unmatched
        /// pair gets 10. FolderClass must be non-null for any name the earlier tests do not catch,
        /// since Contains is called on it.
        /// </summary>
        private int GetImageIndex(string FolderName, string FolderClass)
        {
            int imgindex = 0;
            if (FolderName == this.ProductName)
            {
                imgindex = 0;
            }
            else if (FolderName == "Trash" || FolderName == "Deleted Items")
            {
                imgindex = 3;
            }
            else if (FolderName == "Sent" || FolderName == "Sent Items")
            {
                imgindex = 10;
            }
            else if (FolderName == "Meetings By Category")
            {
                imgindex = 9;
            }
            else if (FolderName == "JunkMail")
            {
                imgindex = 7;
            }
            else if (FolderName == "Inbox")
            {
                imgindex = 5;
            }
            else if (FolderName == "Follow-Up")
            {
                imgindex = 10;
            }
            else if (FolderName == "Drafts")
            {
                imgindex = 4;
            }
            else if (FolderName == "Contacts" || FolderClass.Contains("IPF.Contact") || FolderClass.Contains("IPM.Contact"))
            {
                imgindex = 2;
            }
            else if (FolderName == "Calendar" || FolderClass.Contains("IPF.Appointment") || FolderClass.Contains("IPM.Appointment"))
            {
                imgindex = 1;
            }
            else if (FolderName == "Notes" || FolderClass.Contains("IPF.StickyNote") || FolderClass.Contains("IPM.StickyNote"))
            {
                imgindex = 8;
            }
            else if (FolderName == "Journal" || FolderClass.Contains("IPF.Journal") || FolderClass.Contains("IPM.Journal"))
            {
                imgindex = 6;
            }
            else if (FolderName == "All")
            {
                imgindex = 10;
            }
            else if (FolderName == "To do's" || FolderName == "Alarms" || FolderName == "Task" || FolderClass.Contains("IPF.Task") || FolderClass.Contains("IPM.Task"))
            {
                imgindex = 9;
            }
            else if (FolderName == "Personal")
            {
                imgindex = 10;
            }
            else if (FolderName == "Incomplete")
            {
                imgindex = 10;
            }
            else if (FolderName == "Completed")
            {
                imgindex = 10;
            }
            else
            {
                imgindex = 10;
            }
            return imgindex;
        }

        /// <summary>
        /// Builds the checkable folder tree, with one root node per source file. FolderCls "All"
        /// takes every folder. "contact", "calendar", "notes", "task" and "journal" keep only
        /// folders whose ContainerClass contains the matching word, ignoring case. Each folder path
        /// is cut into segments, and one node per segment is made or reused, so shared parents
        /// appear once.
        /// </summary>
        private void PopulateTreeView(string FolderCls)
        {
            if (sourceFileListData ==null)
            {
                return;
            }
            foreach (var item in sourceFileListData)
            {
                int imgindex = 10;
                // The root node's key and text are both the file's FilePath. It is checked but not
                // added to ListTreeNode, so CheckFolderForSave only ever matches folder nodes.
                var FileNode = treeView1.Nodes.Add(item.FilePath, item.FilePath, imgindex, imgindex);
                FileNode.Checked = true;
                // FolderList is the shared property, so after the outer loop it holds the last
                // file's folders.
                FolderList = item.FolderList;
                char PATH_SEPARATOR = '\\';
                if (FolderList != null)
                {
                    foreach (var sourceFile in FolderList)
                    {
                        if (FolderCls == "All")
                        {
                            string node = "";
                            TreeNode addnode = null;
                            var fullpath = sourceFile.FullPath;
                            if (fullpath != null)
                            {
                                // The file path is removed from the folder's FullPath, the rest is
                                // split on '\', and empty pieces are skipped. If FullPath were
                                // "C:\a.ost\Inbox\Work", this leaves "\Inbox\Work", which gives
                                // the keys "Inbox\" and "Inbox\Work\" with the texts "Inbox" and
                                // "Work".
                                fullpath = fullpath.Replace(FileNode.Text, "");
                                foreach (var n in fullpath.Split(PATH_SEPARATOR))
                                {
                                    if (n != "")
                                    {
                                        node = node + n + PATH_SEPARATOR;
                                        imgindex = GetImageIndex(n, sourceFile.folderInfo.ContainerClass);
                                        // Find searches the whole subtree under this file's node
                                        // by key. Because keys are paths relative to the file, the
                                        // same folder in two files gets separate nodes. A node
                                        // that already exists becomes the parent for the next
                                        // segment.
                                        TreeNode[] ts = FileNode.Nodes.Find(node, true);
                                        if (ts.Length == 0)
                                        {
                                            if (addnode == null)
                                            {
                                                // The first new segment goes under the file node,
                                                // and later ones go under the node made or found for
                                                // the previous segment. Checking the node as it is
                                                // added also raises AfterCheck, but the node has no
                                                // children yet, so nothing cascades.
                                                addnode = FileNode.Nodes.Add(node, n, imgindex, imgindex);
                                                ListTreeNode.Add(addnode);
                                                addnode.Checked = true;
                                            }
                                            else
                                            {
                                                addnode = addnode.Nodes.Add(node, n, imgindex, imgindex);
                                                ListTreeNode.Add(addnode);
                                                addnode.Checked = true;
                                            }
                                        }
                                        else
                                        {
                                            addnode = ts[0];
                                        }
                                        addnode.Expand();
                                    }
                                }
                            }

                        }
                        else if (FolderCls == "contact")
                        {
                            string node = "";
                            TreeNode addnode = null;
                            var fullpath = sourceFile.FullPath;
                            // Unlike "All" and "journal", this branch and the calendar, notes and
                            // task branches add nodes unchecked. CheckFolderForSave imports only
                            // checked folders, so these folders stay out until the user checks
                            // them. ContainerClass must be non-null here, since ToLower is called
                            // on it.
                            if (fullpath != null && (sourceFile.folderInfo.ContainerClass.ToLower().Contains("contact")))
                            {
                                fullpath = fullpath.Replace(FileNode.Text, "");
                                foreach (var n in fullpath.Split(PATH_SEPARATOR))
                                {
                                    if (n != "")
                                    {
                                        node = node + n + PATH_SEPARATOR;
                                        imgindex = GetImageIndex(n, sourceFile.folderInfo.ContainerClass);
                                        TreeNode[] ts = FileNode.Nodes.Find(node, true);
                                        if (ts.Length == 0)
                                        {
                                            if (addnode == null)
                                            {
                                                addnode = FileNode.Nodes.Add(node, n, imgindex, imgindex);
                                                ListTreeNode.Add(addnode);
                                            }
                                            else
                                            {
                                                addnode = addnode.Nodes.Add(node, n, imgindex, imgindex);
                                                ListTreeNode.Add(addnode);
                                            }
                                        }
                                        else
                                        {
                                            addnode = ts[0];
                                        }
                                        addnode.Expand();
                                    }
                                }
                            }

                        }
                        else if (FolderCls == "calendar")
                        {
                            string node = "";
                            TreeNode addnode = null;
                            var fullpath = sourceFile.FullPath;
                            if (fullpath != null && (sourceFile.folderInfo.ContainerClass.ToLower().Contains("appointment")))
                            {
                                fullpath = fullpath.Replace(FileNode.Text, "");
                                foreach (var n in fullpath.Split(PATH_SEPARATOR))
                                {
                                    if (n != "")
                                    {
                                        node = node + n + PATH_SEPARATOR;
                                        imgindex = GetImageIndex(n, sourceFile.folderInfo.ContainerClass);
                                        TreeNode[] ts = FileNode.Nodes.Find(node, true);
                                        if (ts.Length == 0)
                                        {
                                            if (addnode == null)
                                            {
                                                addnode = FileNode.Nodes.Add(node, n, imgindex, imgindex);
                                                ListTreeNode.Add(addnode);
                                            }
                                            else
                                            {
                                                addnode = addnode.Nodes.Add(node, n, imgindex, imgindex);
                                                ListTreeNode.Add(addnode);
                                            }
                                        }
                                        else
                                        {
                                            addnode = ts[0];
                                        }
                                        addnode.Expand();
                                    }
                                }

                            }
                        }
                        else if (FolderCls == "notes")
                        {
                            string node = "";
                            TreeNode addnode = null;
                            var fullpath = sourceFile.FullPath;
                            if (fullpath != null && (sourceFile.folderInfo.ContainerClass.ToLower().Contains("stickynote")))
                            {
                                fullpath = fullpath.Replace(FileNode.Text, "");
                                foreach (var n in fullpath.Split(PATH_SEPARATOR))
                                {
                                    if (n != "")
                                    {
                                        node = node + n + PATH_SEPARATOR;
                                        imgindex = GetImageIndex(n, sourceFile.folderInfo.ContainerClass);
                                        TreeNode[] ts = FileNode.Nodes.Find(node, true);
                                        if (ts.Length == 0)
                                        {
                                            if (addnode == null)
                                            {
                                                addnode = FileNode.Nodes.Add(node, n, imgindex, imgindex);
                                                ListTreeNode.Add(addnode);
                                            }
                                            else
                                            {
                                                addnode = addnode.Nodes.Add(node, n, imgindex, imgindex);
                                                ListTreeNode.Add(addnode);
                                            }
                                        }
                                        else
                                        {
                                            addnode = ts[0];
                                        }
                                        addnode.Expand();
                                    }
                                }
                            }
                        }
                        else if (FolderCls == "task")
                        {
                            string node = "";
                            TreeNode addnode = null;
                            var fullpath = sourceFile.FullPath;
                            if (fullpath != null && (sourceFile.folderInfo.ContainerClass.ToLower().Contains("task")))
                            {
                                fullpath = fullpath.Replace(FileNode.Text, "");
                                foreach (var n in fullpath.Split(PATH_SEPARATOR))
                                {
                                    if (n != "")
                                    {
                                        node = node + n + PATH_SEPARATOR;
                                        imgindex = GetImageIndex(n, sourceFile.folderInfo.ContainerClass);
                                        TreeNode[] ts = FileNode.Nodes.Find(node, true);
                                        if (ts.Length == 0)
                                        {
                                            if (addnode == null)
                                            {
                                                addnode = FileNode.Nodes.Add(node, n, imgindex, imgindex);
                                                ListTreeNode.Add(addnode);
                                            }
                                            else
                                            {
                                                addnode = addnode.Nodes.Add(node, n, imgindex, imgindex);
                                                ListTreeNode.Add(addnode);
                                            }
                                        }
                                        else
                                        {
                                            addnode = ts[0];
                                        }
                                        addnode.Expand();
                                    }
                                }

                            }
                        }
                        else if (FolderCls == "journal")
                        {
                            string node = "";
                            TreeNode addnode = null;
                            var fullpath = sourceFile.FullPath;
                            if (fullpath != null && (sourceFile.folderInfo.ContainerClass.ToLower().Contains("journal")))
                            {
                                fullpath = fullpath.Replace(FileNode.Text, "");
                                foreach (var n in fullpath.Split(PATH_SEPARATOR))
                                {
                                    if (n != "")
                                    {
                                        node = node + n + PATH_SEPARATOR;
                                        imgindex = GetImageIndex(n, sourceFile.folderInfo.ContainerClass);
                                        TreeNode[] ts = FileNode.Nodes.Find(node, true);
                                        if (ts.Length == 0)
                                        {
                                            if (addnode == null)
                                            {
                                                addnode = FileNode.Nodes.Add(node, n, imgindex, imgindex);
                                                addnode.Checked = true; ;
                                                ListTreeNode.Add(addnode);
                                            }
                                            else
                                            {
                                                addnode = addnode.Nodes.Add(node, n, imgindex, imgindex);
                                                addnode.Checked = true;
                                                ListTreeNode.Add(addnode);
                                            }
                                        }
                                        else
                                        {
                                            addnode = ts[0];
                                        }
                                        addnode.Expand();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        private void button1_Click(object sender, EventArgs e)
        {

        }

        private void button4_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The root-folder choice is read from the checkbox now, so changing it during a run does
        /// not affect that run.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            try
            {
                // Creates an instance of the BackgroundWorker class.                
                if (checkBoxRoot.Checked)
                {
                    migrate_to_root = true;
                }
                else
                {
                    migrate_to_root = false;
                }
                // LoadData runs on a new BackgroundWorker so the import does not block the UI
                // thread. No completion handler is attached; LoadData re-enables the controls and
                // reports the result itself.
                BackgroundWorker bw = new BackgroundWorker();
                // The event handler method identified by
                // the DoWork delegate.
                bw.DoWork += new DoWorkEventHandler(LoadData);
                // Starts the asynchronous operation.
                bw.RunWorkerAsync();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Returns the checked state of the first node in ListTreeNode whose FullPath equals
        /// fullpath, and false when none matches, so a folder missing from the tree is never
        /// imported. TreeNode.FullPath joins the node texts from the root with the tree's path
        /// separator. For example, node "Work" under "Inbox" under the file node "C:\a.ost" has the
        /// FullPath "C:\a.ost\Inbox\Work", and a folder path must match that exactly.
        /// </summary>
        private bool CheckFolderForSave(String fullpath)
        {
            bool retval = false;
            foreach (var item in ListTreeNode)
            {
                if (item.FullPath == fullpath)
                {
                    if (item.Checked)
                    {
                        retval = true;
                        break;
                    }
                    else
                    {
                        retval = false;
                        break;
                    }
                }
            }
            return retval;
        }
        /// <summary>
        /// Sets ischecked on every descendant of node, depth first. The base case returns false and
        /// nothing returns true, so the result is always false and the loop always runs to the end.
        /// Each assignment raises AfterCheck for that child, which calls this method again on the
        /// child's subtree.
        /// </summary>
        private bool SetChildNodesChecked(TreeNode node, bool ischecked)
        {
            if (node.Nodes.Count == 0) return false;
            foreach (TreeNode childNode in node.Nodes)
            {
                childNode.Checked = ischecked;
                if (SetChildNodesChecked(childNode, ischecked)) return true;
            }
            return false;
        }
        #endregion

        #region "Import Value "
        /// <summary>
        /// Makes a short hex tag for temporary file names by XOR-ing the four 32-bit words of a new
        /// GUID. If the words were 1, 2, 4 and 8, the result would be 15, returned as "F". The "X"
        /// format adds no padding, so the tag has one to eight characters.
        /// </summary>
        public string GetFormNumber()
        {
            byte[] buffer = Guid.NewGuid().ToByteArray();
            uint iRoot = BitConverter.ToUInt32(buffer, 0) ^ BitConverter.ToUInt32(buffer, 4) ^ BitConverter.ToUInt32(buffer, 8) ^ BitConverter.ToUInt32(buffer, 12);
            return iRoot.ToString("X");
        }
        /// Import Office365 Value
        public void ImportOffice365Server(string itemType, MapiMessage message)
        {
            // Sends an item to CurrentExchangeFolder according to its class, using exact string
            // matches on the IPF and IPM forms of Note, Contact, Appointment, Task and StickyNote.
            // Anything else, such as "IPM.Note.SMIME", is treated as mail. Nothing happens while
            // CurrentExchangeFolder is null, and all errors are swallowed.
            try
            {
                if (CurrentExchangeFolder != null)
                {
                    try
                    {
                        if ((itemType == "IPF.Note") || (itemType == "IPM.Note"))
                        {
                            ImportMailItems(CurrentExchangeFolder.Id, message);
                        }
                        else if ((itemType == "IPF.Contact") || (itemType == "IPM.Contact"))
                        {
                            ImportContactItems(CurrentExchangeFolder.Id, message);
                        }
                        else if ((itemType == "IPF.Appointment") || (itemType == "IPM.Appointment"))
                        {
                            ImportAppointmentItems(CurrentExchangeFolder.Id, message);
                        }
                        else if ((itemType == "IPF.Task") || (itemType == "IPM.Task"))
                        {
                            ImportTaskItems(CurrentExchangeFolder.Id, message);
                        }
                        else if ((itemType == "IPF.StickyNote") || (itemType == "IPM.StickyNote"))
                        {
                            ImportStickyNoteItems(CurrentExchangeFolder.Id, message);

                        }
                        else
                        {
                            ImportMailItems(CurrentExchangeFolder.Id, message);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Copies a contact's name, work, address, e-mail, phone, initials, nickname and body
        /// fields into a new EWS contact and saves it in folder. Each group of fields has its own
        /// try, so a failure in one group drops the rest of that group but keeps what was already
        /// set, and the save still runs. Empty or null source values are skipped, except that the
        /// three address entries are always written.
        /// </summary>
        private static void ImportContactItems(FolderId folder, MapiMessage message)
        {
            try
            {

                // The contact is built on the static exservices, so the save goes through that
                // service and not through exchange_client.
                Microsoft.Exchange.WebServices.Data.Contact ExchangeContact = new Microsoft.Exchange.WebServices.Data.Contact(exservices);

                // The cast sits outside the field groups. A message that is not a contact throws
                // here and skips the save. It is not counted in failedItems, and its error is
                // shown in a message box.
                MapiContact mc = (MapiContact)message.ToMapiMessageItem();
                var displayname = mc.NameInfo.DisplayName;
                if (!string.IsNullOrEmpty(displayname))
                {
                    try
                    {
                        ExchangeContact.DisplayName = displayname;
                    }
                    catch { }

                }
                try
                {
                    ExchangeContact.GivenName = mc.NameInfo.GivenName;
                    ExchangeContact.MiddleName = mc.NameInfo.MiddleName;
                    ExchangeContact.Surname = mc.NameInfo.Surname;
                    // The file-as order is surname, comma, given name. If any name assignment in
                    // this try throws, the ones after it are skipped.
                    ExchangeContact.FileAsMapping = FileAsMapping.SurnameCommaGivenName;

                }
                catch { }
                try
                {
                    var company = mc.ProfessionalInfo.CompanyName;
                    if (!string.IsNullOrEmpty(company))
                    {
                        ExchangeContact.CompanyName = company;
                    }
                    var department = mc.ProfessionalInfo.DepartmentName;
                    if (!string.IsNullOrEmpty(department))
                    {
                        ExchangeContact.Department = department;
                    }
                    var manager = mc.ProfessionalInfo.ManagerName;
                    if (!string.IsNullOrEmpty(manager))
                    {
                        ExchangeContact.Manager = manager;
                    }
                    var office = mc.ProfessionalInfo.OfficeLocation;
                    if (!string.IsNullOrEmpty(office))
                    {
                        ExchangeContact.OfficeLocation = office;
                    }
                    var profession = mc.ProfessionalInfo.Profession;
                    if (!string.IsNullOrEmpty(profession))
                    {
                        ExchangeContact.Profession = profession;
                    }
                    var title = mc.ProfessionalInfo.Title;
                    if (!string.IsNullOrEmpty(title))
                    {
                        ExchangeContact.JobTitle = title;
                    }
                    var assistant = mc.ProfessionalInfo.Assistant;
                    if (!string.IsNullOrEmpty(assistant))
                    {
                        ExchangeContact.AssistantName = assistant;
                    }
                    var businessHomePage = mc.PersonalInfo.BusinessHomePage;
                    if (!string.IsNullOrEmpty(businessHomePage))
                    {
                        ExchangeContact.BusinessHomePage = businessHomePage;
                    }
                    var spouseName = mc.PersonalInfo.SpouseName;
                    if (!string.IsNullOrEmpty(spouseName))
                    {
                        ExchangeContact.SpouseName = spouseName;
                    }

                    // The Address text is written to Street first. A non-empty Street further down
                    // replaces it, so Address survives only when Street is empty. The business and
                    // other entries follow the same rule.
                    var homeAddress = mc.PhysicalAddresses.HomeAddress.Address;
                    PhysicalAddressEntry HomePA = new PhysicalAddressEntry();
                    if (!string.IsNullOrEmpty(homeAddress))
                    {
                        HomePA.Street = homeAddress;
                    }
                    var homeCity = mc.PhysicalAddresses.HomeAddress.City;
                    if (!string.IsNullOrEmpty(homeCity))
                    {
                        HomePA.City = homeCity;
                    }
                    var homeCountry = mc.PhysicalAddresses.HomeAddress.Country;
                    if (!string.IsNullOrEmpty(homeCountry))
                    {
                        HomePA.CountryOrRegion = homeCountry;
                    }
                    // For example, an empty Country with CountryCode "DE" gives CountryOrRegion
                    // "DE", appended to an unset value. The business and other entries have no
                    // such fallback.
                    var homeCountryCode = mc.PhysicalAddresses.HomeAddress.CountryCode;
                    if (!string.IsNullOrEmpty(homeCountryCode) && string.IsNullOrEmpty(homeCountry))
                    {
                        // The code stands in for the country only when there is no country text.
                        HomePA.CountryOrRegion += homeCountryCode;
                    }
                    var homePostalCode = mc.PhysicalAddresses.HomeAddress.PostalCode;
                    if (!string.IsNullOrEmpty(homePostalCode))
                    {
                        HomePA.PostalCode = homePostalCode;
                    }
                    var homeStateProvince = mc.PhysicalAddresses.HomeAddress.StateOrProvince;
                    if (!string.IsNullOrEmpty(homeStateProvince))
                    {
                        HomePA.State = homeStateProvince;
                    }
                    var homeStreet = mc.PhysicalAddresses.HomeAddress.Street;
                    if (!string.IsNullOrEmpty(homeStreet))
                    {
                        HomePA.Street = homeStreet;
                    }

                    ////////BusinessAddress

                    var businessAddress = mc.PhysicalAddresses.WorkAddress.Address;
                    PhysicalAddressEntry businessPA = new PhysicalAddressEntry();
                    if (!string.IsNullOrEmpty(businessAddress))
                    {
                        businessPA.Street = businessAddress;
                    }
                    var businessCity = mc.PhysicalAddresses.WorkAddress.City;
                    if (!string.IsNullOrEmpty(businessCity))
                    {
                        businessPA.City = businessCity;
                    }
                    var businessCountry = mc.PhysicalAddresses.WorkAddress.Country;
                    if (!string.IsNullOrEmpty(businessCountry))
                    {
                        businessPA.CountryOrRegion = businessCountry;
                    }
                    var businessPostalCode = mc.PhysicalAddresses.WorkAddress.PostalCode;
                    if (!string.IsNullOrEmpty(businessPostalCode))
                    {
                        businessPA.PostalCode = businessPostalCode;
                    }
                    var businessStateProvince = mc.PhysicalAddresses.WorkAddress.StateOrProvince;
                    if (!string.IsNullOrEmpty(businessStateProvince))
                    {
                        businessPA.State = businessStateProvince;
                    }
                    var businessStreet = mc.PhysicalAddresses.WorkAddress.Street;
                    if (!string.IsNullOrEmpty(businessStreet))
                    {
                        businessPA.Street = businessStreet;
                    }

                    //// Other Address

                    var otherAddress = mc.PhysicalAddresses.OtherAddress.Address;
                    PhysicalAddressEntry otherPA = new PhysicalAddressEntry();
                    if (!string.IsNullOrEmpty(otherAddress))
                    {
                        otherPA.Street = otherAddress;
                    }
                    var otherCity = mc.PhysicalAddresses.OtherAddress.City;
                    if (!string.IsNullOrEmpty(otherCity))
                    {
                        otherPA.City = otherCity;
                    }
                    var otherCountry = mc.PhysicalAddresses.OtherAddress.Country;
                    if (!string.IsNullOrEmpty(otherCountry))
                    {
                        otherPA.CountryOrRegion = otherCountry;
                    }
                    var otherPostalCode = mc.PhysicalAddresses.OtherAddress.PostalCode;
                    if (!string.IsNullOrEmpty(otherPostalCode))
                    {
                        otherPA.PostalCode = otherPostalCode;
                    }
                    var otherStateProvince = mc.PhysicalAddresses.OtherAddress.StateOrProvince;
                    if (!string.IsNullOrEmpty(otherStateProvince))
                    {
                        otherPA.State = otherStateProvince;
                    }
                    var otherStreet = mc.PhysicalAddresses.OtherAddress.Street;
                    if (!string.IsNullOrEmpty(otherStreet))
                    {
                        otherPA.Street = otherStreet;
                    }
                    // All three entries are stored even when none of their fields was set. An
                    // exception earlier in this group skips all three.
                    ExchangeContact.PhysicalAddresses[PhysicalAddressKey.Home] = HomePA;
                    ExchangeContact.PhysicalAddresses[PhysicalAddressKey.Business] = businessPA;
                    ExchangeContact.PhysicalAddresses[PhysicalAddressKey.Other] = otherPA;

                }
                catch
                {

                }
                try
                {

                    // An e-mail slot is written only when its display name or address is
                    // non-empty. With only a name, the entry carries a name and no address.
                    bool isEmail1 = false;
                    var email1Name = mc.ElectronicAddresses.Email1.DisplayName;
                    EmailAddress emailAddress = new EmailAddress();
                    if (!string.IsNullOrEmpty(email1Name))
                    {
                        emailAddress.Name = email1Name;
                        isEmail1 = true;
                    }

                    string email1Address = mc.ElectronicAddresses.Email1.EmailAddress;
                    if (!string.IsNullOrEmpty(email1Address))
                    {
                        emailAddress.Address = email1Address;
                        isEmail1 = true;
                    }
                    bool isEmail2 = false;
                    var email2Name = mc.ElectronicAddresses.Email2.DisplayName;
                    EmailAddress emailAddress2 = new EmailAddress();
                    if (!string.IsNullOrEmpty(email2Name))
                    {
                        emailAddress2.Name = email2Name;
                        isEmail2 = true;
                    }
                    string email2Address = mc.ElectronicAddresses.Email2.EmailAddress;
                    if (!string.IsNullOrEmpty(email2Address))
                    {
                        emailAddress2.Address = email2Address;
                        isEmail2 = true;
                    }

                    bool isEmail3 = false;
                    var email3Name = mc.ElectronicAddresses.Email3.DisplayName;
                    EmailAddress emailAddress3 = new EmailAddress();
                    if (!string.IsNullOrEmpty(email3Name))
                    {
                        emailAddress3.Name = email3Name;
                        isEmail3 = true;
                    }
                    string email3Address = mc.ElectronicAddresses.Email3.EmailAddress;
                    if (!string.IsNullOrEmpty(email3Address))
                    {
                        emailAddress3.Address = email3Address;
                        isEmail3 = true;
                    }

                    if (isEmail1)
                    {
                        ExchangeContact.EmailAddresses[EmailAddressKey.EmailAddress1] = emailAddress;
                    }

                    if (isEmail2)
                    {
                        ExchangeContact.EmailAddresses[EmailAddressKey.EmailAddress2] = emailAddress2;
                    }
                    if (isEmail3)
                    {
                        ExchangeContact.EmailAddresses[EmailAddressKey.EmailAddress3] = emailAddress3;
                    }
                }
                catch
                {

                }
                try
                {
                    string assistantTelephoneNumber = mc.Telephones.AssistantTelephoneNumber;
                    if (!string.IsNullOrEmpty(assistantTelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.AssistantPhone] = assistantTelephoneNumber;
                    }
                    string business2TelephoneNumber = mc.Telephones.Business2TelephoneNumber;
                    if (!string.IsNullOrEmpty(business2TelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.BusinessPhone2] = business2TelephoneNumber;
                    }
                    string businessTelephoneNumber = mc.Telephones.BusinessTelephoneNumber;
                    if (!string.IsNullOrEmpty(businessTelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.BusinessPhone] = businessTelephoneNumber;
                    }
                    string callBackTelephoneNumber = mc.Telephones.CallbackTelephoneNumber;
                    if (!string.IsNullOrEmpty(callBackTelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.Callback] = callBackTelephoneNumber;
                    }

                    // Fax numbers sit under ElectronicAddresses in the source but go into the EWS
                    // phone-number dictionary.
                    string homefax = mc.ElectronicAddresses.HomeFax.FaxNumber;
                    if (!string.IsNullOrEmpty(homefax))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.HomeFax] = homefax;
                    }
                    string businessfax = mc.ElectronicAddresses.BusinessFax.FaxNumber;
                    if (!string.IsNullOrEmpty(businessfax))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.BusinessFax] = businessfax;
                    }
                    string carTelephoneNumber = mc.Telephones.CarTelephoneNumber;
                    if (!string.IsNullOrEmpty(carTelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.CarPhone] = carTelephoneNumber;
                    }

                    string companyMainTelephoneNumber = mc.Telephones.CompanyMainTelephoneNumber;
                    if (!string.IsNullOrEmpty(companyMainTelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.CompanyMainPhone] = companyMainTelephoneNumber;
                    }

                    string home2TelephoneNumber = mc.Telephones.Home2TelephoneNumber;
                    if (!string.IsNullOrEmpty(home2TelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.HomePhone2] = home2TelephoneNumber;
                    }

                    string homeTelephoneNumber = mc.Telephones.HomeTelephoneNumber;
                    if (!string.IsNullOrEmpty(homeTelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.HomePhone] = homeTelephoneNumber;
                    }

                    string isdnNumber = mc.Telephones.IsdnNumber;
                    if (!string.IsNullOrEmpty(isdnNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.Isdn] = isdnNumber;
                    }

                    string mobileTelephoneNumber = mc.Telephones.MobileTelephoneNumber;
                    if (!string.IsNullOrEmpty(mobileTelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.MobilePhone] = mobileTelephoneNumber;
                    }
                    string otherTelephoneNumber = mc.Telephones.OtherTelephoneNumber;
                    if (!string.IsNullOrEmpty(otherTelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.OtherTelephone] = otherTelephoneNumber;
                    }

                    string pagerTelephoneNumber = mc.Telephones.PagerTelephoneNumber;
                    if (!string.IsNullOrEmpty(pagerTelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.Pager] = pagerTelephoneNumber;
                    }

                    string primaryTelephoneNumber = mc.Telephones.PrimaryTelephoneNumber;
                    if (!string.IsNullOrEmpty(primaryTelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.PrimaryPhone] = primaryTelephoneNumber;
                    }
                    string radioTelephoneNumber = mc.Telephones.RadioTelephoneNumber;
                    if (!string.IsNullOrEmpty(radioTelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.RadioPhone] = radioTelephoneNumber;
                    }
                    string telexTelephoneNumber = mc.Telephones.TelexNumber;
                    if (!string.IsNullOrEmpty(telexTelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.Telex] = telexTelephoneNumber;
                    }

                    string ttyTddTelephoneNumber = mc.Telephones.TtyTddPhoneNumber;
                    if (!string.IsNullOrEmpty(ttyTddTelephoneNumber))
                    {
                        ExchangeContact.PhoneNumbers[PhoneNumberKey.TtyTddPhone] = ttyTddTelephoneNumber;
                    }

                    // Name

                    string initials = mc.NameInfo.Initials;
                    if (!string.IsNullOrEmpty(initials))
                    {
                        ExchangeContact.Initials = initials;
                    }
                    string nickname = mc.NameInfo.Nickname;
                    if (!string.IsNullOrEmpty(nickname))
                    {
                        ExchangeContact.NickName = nickname;
                    }
                    string body = mc.Body;
                    if (!string.IsNullOrEmpty(body))
                    {
                        ExchangeContact.Body = body;
                    }
                }
                catch
                {

                }

                // Only a failed save counts in failedItems. Field errors above are swallowed, and
                // the contact is saved with whatever was set.
                try
                {
                    ExchangeContact.Save(folder);
                }
                catch (Exception)
                {
                    failedItems++;
                }
            }
            catch (Exception ex)
            {
                // Reached by errors outside the field groups, such as the cast. These are shown
                // rather than counted.
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Copies an appointment's body, attachments, start, subject, location and end into a new
        /// EWS appointment built on exservices, and saves it in folder.
        /// </summary>
        private static void ImportAppointmentItems(FolderId folder, MapiMessage message)
        {
            try
            {

                Microsoft.Exchange.WebServices.Data.Appointment ExchangeAppointment = new Microsoft.Exchange.WebServices.Data.Appointment(exservices);

                MapiCalendar mc = new MapiCalendar();
                try
                {
                    // The cast is inside the try, so a message that is not a calendar item skips
                    // every field and the save still runs with an empty appointment. Fields are
                    // set in order, and the first one that throws leaves the rest unset. A failing
                    // attachment is only skipped.
                    mc = (MapiCalendar)message.ToMapiMessageItem();
                    ExchangeAppointment.Body = mc.Body;
                    if (mc.Attachments.Count > 0)
                    {
                        foreach (MapiAttachment atc in mc.Attachments)
                        {
                            try
                            {
                                ExchangeAppointment.Attachments.AddFileAttachment(atc.FileName, atc.BinaryData);
                            }
                            catch
                            {

                            }
                        }
                    }
                    ExchangeAppointment.Start = mc.StartDate;
                    ExchangeAppointment.Subject = mc.Subject;
                    ExchangeAppointment.Location = mc.Location;
                    ExchangeAppointment.End = mc.EndDate;

                }
                catch
                {

                }

                // A failed save is counted. Any other error ends the method silently without a
                // count.
                try
                {
                    ExchangeAppointment.Save(folder);
                }
                catch (Exception)
                {
                    failedItems++;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Saves a sticky note as an EWS EmailMessage with its ItemClass set to IPM.StickyNote,
        /// carrying only the source subject and a plain-text body. If setting the fields throws,
        /// the save still runs, and a failed save is counted.
        /// </summary>
        private static void ImportStickyNoteItems(FolderId folder, MapiMessage message)
        {
            try
            {

                Microsoft.Exchange.WebServices.Data.EmailMessage ExchangeNote = new Microsoft.Exchange.WebServices.Data.EmailMessage(exservices);


                try
                {
                    ExchangeNote.Body = new MessageBody(BodyType.Text, message.Body);
                    ExchangeNote.ItemClass = "IPM.StickyNote";
                    ExchangeNote.Subject = message.Subject;


                }
                catch
                {

                }

                try
                {
                    ExchangeNote.Save(folder);
                }
                catch (Exception)
                {
                    failedItems++;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Copies the same task fields as ImportTaskItems, but on the service passed in, and a
        /// failed save is not counted in failedItems.
        /// </summary>
        private static void ImportActivityItems(ExchangeService service, FolderId folder, MapiMessage message)
        {
            try
            {

                Microsoft.Exchange.WebServices.Data.Task tk = new Microsoft.Exchange.WebServices.Data.Task(service);
                MapiTask mc = (MapiTask)message.ToMapiMessageItem();
                try
                {

                    tk.Body = mc.Body;
                    if (mc.Attachments.Count > 0)
                    {
                        foreach (MapiAttachment atc in mc.Attachments)
                        {
                            try
                            {
                                tk.Attachments.AddFileAttachment(atc.FileName, atc.BinaryData);
                            }
                            catch
                            {

                            }
                        }
                    }


                    tk.StartDate = mc.StartDate;
                    tk.Subject = mc.Subject;
                    tk.DueDate = mc.DueDate;



                }
                catch
                {

                }

                try
                {
                    tk.Save(folder);
                }
                catch (Exception)
                {

                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Copies a task's body, attachments, start date, subject and due date into a new EWS task
        /// built on exservices and saves it in folder. A failed save is counted in failedItems.
        /// </summary>
        private static void ImportTaskItems(FolderId folder, MapiMessage message)
        {
            try
            {
                ExchangeTask ticket = new ExchangeTask(exservices);

                // The cast is outside the field try, so a non-task message ends the method here
                // silently, with no save and no count.
                MapiTask mc = (MapiTask)message.ToMapiMessageItem();

                try
                {

                    ticket.Body = mc.Body;
                    if (mc.Attachments.Count > 0)
                    {
                        foreach (MapiAttachment atc in mc.Attachments)
                        {
                            try
                            {
                                ticket.Attachments.AddFileAttachment(atc.FileName, atc.BinaryData);
                            }
                            catch
                            {

                            }
                        }
                    }


                    ticket.StartDate = mc.StartDate;
                    ticket.Subject = mc.Subject;
                    ticket.DueDate = mc.DueDate;



                }
                catch
                {

                }

                try
                {
                    ticket.Save(folder);
                }
                catch (Exception)
                {
                    failedItems++;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Keeps only what follows IPM_SUBTREE in a path, ending each piece after the first with a
        /// backslash. "Root\IPM_SUBTREE\Inbox\Work" splits into "Root\" and "\Inbox\Work" and
        /// returns "\Inbox\Work\"; the leading and trailing separators give empty segments, which
        /// CreateFolder skips. A path that starts with IPM_SUBTREE leaves only one piece, which is
        /// dropped, so the result is empty. A path without IPM_SUBTREE comes back unchanged.
        /// </summary>
        string getFolderPath(string folderPath)
        {
            try
            {
                if (folderPath.Contains("IPM_SUBTREE"))
                {
                    string[] folds = folderPath.Split(new string[] { "IPM_SUBTREE" }, StringSplitOptions.RemoveEmptyEntries);
                    if (folds.Count() > 0)
                    {
                        string temp = "";
                        int i = 0;
                        foreach (string name in folds)
                        {
                            if (i > 0)
                            {
                                temp = temp + name + "\\";
                            }
                            i++;
                        }
                        folderPath = temp;
                    }
                }
            }
            catch
            {

            }
            return folderPath;
        }
        /// <summary>
        /// Resolves or creates the destination folder for a source path. It works in
        /// currentmailbox, or in exchange_client's own mailbox when currentmailbox is empty. Paths
        /// naming contacts, calendar or tasks map to the well-known folder when FolderType is of that
        /// kind. Other paths are walked segment by segment from the message folder root, and
        /// missing segments are created.
        /// Returns null on failure.
        /// </summary>
        private ExchangeFolder CreateFolder(string folderPath, String FolderType)
        {
            try
            {
                if (migrate_to_root)
                {
                    // With root migration on, the path is cut first, so both the type tests and
                    // the segment walk below see the shorter path.
                    folderPath = getFolderPath(folderPath);
                }
                bool isContact = false;
                bool isCalendar = false;
                string[] folderArray = folderPath.Split(new string[] { "\\", "/" }, StringSplitOptions.None);
                // FolderType is normalised by substring, in this order: appointment or calendar,
                // activity or journal, task, notes or stickynote, then contact. For example,
                // "IPF.Contact.Custom" becomes "IPF.Contact", while "IPF.Note" and "" pass through
                // unchanged.
                if ((FolderType.ToLower().Contains("appointment")) || (FolderType.ToLower().Contains("calendar")))
                {
                    FolderType = "IPF.Appointment";
                }
                else if ((FolderType.ToLower().Contains("activity")) || (FolderType.ToLower().Contains("journal")))
                {
                    FolderType = "IPF.Activity";
                }
                else if ((FolderType.ToLower().Contains("task")) || (FolderType.ToLower().Contains("task")))
                {
                    FolderType = "IPF.Task";
                }
                else if ((FolderType.ToLower().Contains("notes")) || (FolderType.ToLower().Contains("stickynote")))
                {
                    FolderType = "IPF.StickyNote";
                }
                else if ((FolderType.ToLower().Contains("contact")) || (FolderType.ToLower().Contains("contact")))
                {
                    FolderType = "IPF.Contact";
                }
                // isContact and isCalendar come from the path text alone. They only decide which
                // class of folder the walk records in ContactCurrentFolder or
                // CalendarCurrentFolder, and contact wins when the path names both.
                if (folderPath.ToLower().Contains("contact"))
                {
                    isContact = true;
                }
                else if (folderPath.ToLower().Contains("calendar"))
                {
                    isCalendar = true;
                }
                ExchangeFolder exchangeFolder = null;
                FolderId fd = null;
                // fd starts at the message folder root: that of currentmailbox when one is set,
                // otherwise the root bound through exchange_client. With a mailbox set,
                // exchangeFolder stays null until a segment is found or created, so a path with no
                // segments returns null in that case.
                if (!string.IsNullOrEmpty(currentmailbox))
                {
                    fd = new FolderId(WellKnownFolderName.MsgFolderRoot, currentmailbox);
                }
                else
                {
                    exchangeFolder = ExchangeFolder.Bind(exchange_client, WellKnownFolderName.MsgFolderRoot);
                    fd = exchangeFolder.Id;
                }



                // These tests are case-insensitive substrings of the whole path, for folders of
                // the matching type. A contacts folder "Old Contacts" therefore goes to the
                // well-known Contacts folder; a mail folder "Inbox\Old Contacts" is created.
                if (folderPath.ToLower().Contains("contact") && FolderType == "IPF.Contact")
                {

                    if (!string.IsNullOrEmpty(currentmailbox))
                    {
                        fd = new FolderId(WellKnownFolderName.Contacts, currentmailbox);
                        exchangeFolder = ExchangeFolder.Bind(exchange_client, fd);
                        return exchangeFolder;
                    }
                    else
                    {
                        exchangeFolder = ExchangeFolder.Bind(exchange_client, WellKnownFolderName.Contacts);
                        return exchangeFolder;
                    }
                }
                else if (folderPath.ToLower().Contains("calendar") && FolderType == "IPF.Appointment")
                {
                    if (!string.IsNullOrEmpty(currentmailbox))
                    {
                        fd = new FolderId(WellKnownFolderName.Calendar, currentmailbox);
                        exchangeFolder = ExchangeFolder.Bind(exchange_client, fd);
                        return exchangeFolder;
                    }
                    else
                    {
                        exchangeFolder = ExchangeFolder.Bind(exchange_client, WellKnownFolderName.Calendar);
                        return exchangeFolder;
                    }
                }
                else if (folderPath.ToLower().Contains("task") && FolderType == "IPF.Task")
                {
                    if (!string.IsNullOrEmpty(currentmailbox))
                    {
                        fd = new FolderId(WellKnownFolderName.Tasks, currentmailbox);
                        exchangeFolder = ExchangeFolder.Bind(exchange_client, fd);
                        return exchangeFolder;
                    }
                    else
                    {
                        exchangeFolder = ExchangeFolder.Bind(exchange_client, WellKnownFolderName.Tasks);
                        return exchangeFolder;
                    }
                }

                // Each non-empty segment is looked up among the direct children of fd, and fd
                // moves down to the match or to a new folder. Splitting on both slashes and
                // skipping empty pieces makes "\Inbox\Work\" and "Inbox/Work" walk the same way.
                // For example, "Inbox\Work" with "IPF.Note" finds Inbox under the root, finds no
                // Work under Inbox, creates Work as IPF.Note and returns it.
                foreach (string arr in folderArray)
                {
                    if (!string.IsNullOrEmpty(arr) && exchange_client != null)
                    {
                        try
                        {
                            // FolderView(Int32.MaxValue) asks for all children in one call, and
                            // this listing is repeated for every segment.
                            FindFoldersResults findedfolder = exchange_client.FindFolders(fd, new FolderView(Int32.MaxValue));
                            bool isFind = false;
                            foreach (ExchangeFolder folder in findedfolder)
                            {
                                if (isContact)
                                {
                                    if (folder.FolderClass == "IPF.Contact")
                                    {
                                        ContactCurrentFolder = folder;
                                    }
                                }
                                else if (isCalendar)
                                {
                                    if (folder.FolderClass == "IPF.Appointment")
                                    {
                                        CalendarCurrentFolder = folder;
                                    }
                                }
                                // Names are compared exactly and case-sensitively. If two children
                                // share a name, the last one listed wins.
                                if (folder.DisplayName == arr)
                                {
                                    isFind = true;
                                    exchangeFolder = folder;
                                    fd = folder.Id;
                                }
                            }
                            if (!isFind)
                            {

                                // Only an empty FolderType is inferred, from the name of the first
                                // missing segment, and it then stays fixed. Every folder created
                                // for the rest of this path therefore gets the same class; for
                                // example, a new "Calendar" under a new "Inbox" would be IPF.Note.
                                if (FolderType == "")
                                {
                                    if (arr == "Inbox")
                                    {
                                        FolderType = "IPF.Note";
                                    }
                                    else if (arr == "Contacts")
                                    {
                                        FolderType = "IPF.Contact";
                                    }
                                    else if (arr == "Calendar")
                                    {
                                        FolderType = "IPF.Appointment";
                                    }
                                    else if (arr == "Journal")
                                    {
                                        FolderType = "IPF.Activity";
                                    }
                                    else if (arr == "Notes")
                                    {
                                        FolderType = "IPF.StickyNote";
                                    }
                                    else if (arr == "Tasks")
                                    {
                                        FolderType = "IPF.Task";
                                    }
                                    else
                                    {
                                        FolderType = "IPF.Note";
                                    }
                                }

                                ExchangeFolder ef = new ExchangeFolder(exchange_client);
                                ef.DisplayName = arr;
                                ef.FolderClass = FolderType;
                                ef.Save(fd);
                                exchangeFolder = ef;
                                fd = ef.Id;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing segment is only printed. fd is unchanged, so later
                            // segments are looked up and created under the last folder that
                            // worked.
                            Console.WriteLine(ex.Message);

                        }
                    }
                }
                // Returns the deepest folder reached, which is the last segment's folder when
                // every step worked.
                return exchangeFolder;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }

        }
        /// <summary>
        /// Returns CreateFolder's result as is, null included. LoadData then reads CurrentFolder.Id
        /// for each message, so with null every such message fails and is counted. The Inbox of
        /// exchange_client is bound only when an exception reaches this catch.
        /// </summary>
        private Microsoft.Exchange.WebServices.Data.Folder InitFolderPathID(string folderpath, string folderType)
        {
            try
            {
                return CreateFolder(folderpath, folderType);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return Microsoft.Exchange.WebServices.Data.Folder.Bind(exchange_client, WellKnownFolderName.Inbox);
            }
        }
        /// <summary>
        /// Moves a mail message through MIME. It is written as EML to a temp file with a fresh tag,
        /// read back into memory, set as the EWS message's MimeContent, and then saved in folder.
        /// This method uses exchange_client, unlike the static import methods.
        /// </summary>
        private void ImportMailItems(FolderId folder, MapiMessage message)
        {
            try
            {
                string filepath = tempPath + "\\" + "temp" + GetFormNumber() + ".eml";
                message.Save(filepath, Aspose.Email.SaveOptions.DefaultEml);
                Microsoft.Exchange.WebServices.Data.EmailMessage email = new Microsoft.Exchange.WebServices.Data.EmailMessage(exchange_client);
                using (FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                {

                    // Read the source file into a byte array.
                    byte[] bytes = new byte[fs.Length];
                    // FileStream.Read may return fewer bytes than asked for, so the loop keeps
                    // reading until the whole length is in or Read returns 0.
                    int numBytesToRead = (int)fs.Length;
                    int numBytesRead = 0;
                    while (numBytesToRead > 0)
                    {
                        // Read may return anything from 0 to numBytesToRead.
                        int n = fs.Read(bytes, numBytesRead, numBytesToRead);

                        // Break when the end of the file is reached.
                        if (n == 0)
                            break;

                        numBytesRead += n;
                        numBytesToRead -= n;
                    }
                    email.MimeContent = new MimeContent("UTF-8", bytes);
                    fs.Close();
                }

                // Two extended MAPI properties are set before saving. The one with tag 3590, of
                // SystemTime type, takes the source delivery time, and the integer PR_Flags takes
                // 1.
                ExtendedPropertyDefinition PR_Flags = new ExtendedPropertyDefinition(3591, Microsoft.Exchange.WebServices.Data.MapiPropertyType.Integer);
                email.SetExtendedProperty(new ExtendedPropertyDefinition(3590, Microsoft.Exchange.WebServices.Data.MapiPropertyType.SystemTime), message.DeliveryTime);
                email.SetExtendedProperty(PR_Flags, 1);
                try
                {

                    email.Save(folder);
                }
                catch (Exception)
                {
                    failedItems++;
                }
                finally
                {
                    // The temp file is deleted whether or not the Save succeeded.
                    File.Delete(filepath);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// True only when the text parses as a MailAddress and its bare address equals the input
        /// exactly. "x@y" passes, while "Name &lt;x@y&gt;" parses but fails the comparison. Parse
        /// errors return false.
        /// </summary>
        private bool IsValidEmail(string email)
        {
            try
            {
                MailAddress m = new MailAddress(email);

                return m.Address == email;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Both ends are excluded. With a start of 09:00 and an end of 17:00 on the same day, 09:00
        /// itself is outside and 09:01 is inside. The pickers' values carry the time of day as well
        /// as the date.
        /// </summary>
        private bool IsBetween(DateTime toTest, DateTime start, DateTime end)
        {
            return start < toTest && toTest < end;
        }
        /// <summary>
        /// Runs the whole import on the worker thread. For each source file it opens the storage,
        /// imports every checked, non-empty folder into the file's mailbox and sets the file's
        /// Status, then reports the total of failed items. It returns at once when
        /// sourceFileListData is null, before any control is disabled.
        /// </summary>
        public void LoadData(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            if (sourceFileListData == null)
            {
                return;
            }
            if (sourceFileListData != null)
            {
                // The counter is static and reset once per run. Each file's status is judged by
                // how much it grows while that file is processed.
                failedItems = 0;
                try
                {
                    // The worker thread may not touch controls directly, so the disable step goes
                    // through Invoke when required. The else branch covers a call made on the UI
                    // thread.
                    if (buttonImport.InvokeRequired)
                    {
                        this.buttonImport.Invoke(new MethodInvoker(() =>
                        {
                            buttonImport.Enabled = false;
                            treeView1.Enabled = false;
                            groupBox1.Enabled = false;
                            groupBox2.Enabled = false;
                            groupBox3.Enabled = false;
                            Progresspanel6.Visible = true;
                            loadingCircle.Active = true;
                        }));
                    }
                    else
                    {
                        buttonImport.Enabled = false;
                        groupBox1.Enabled = false;
                        groupBox2.Enabled = false;
                        groupBox3.Enabled = false;
                        treeView1.Enabled = false;
                        Progresspanel6.Visible = true;
                        loadingCircle.Active = true;
                    }

                    foreach (var sfl in sourceFileListData)
                    {
                        // These shared fields are set before the file is opened. CreateFolder
                        // reads currentmailbox to pick the destination mailbox, so every folder of
                        // this file lands in sfl.Mailbox, or in exchange_client's own mailbox when
                        // that is empty.
                        SourceOSTPath = sfl.FilePath;
                        FolderList = sfl.FolderList;
                        DestinationStoreName = sfl.FileName;
                        currentmailbox = sfl.Mailbox;
                        sfl.Status = "Running";
                        // Snapshot of the failure counter, compared with its value when the file
                        // ends to choose the file's final status.
                        int failedBefore = failedItems;
                        if (FolderList != null)
                        {
                            // The file is opened only when it has a folder list, and it is
                            // disposed in the finally even when a folder fails. An exception from
                            // FromFile itself ends the whole run through the outer catch.
                            PersonalStorage pst = personalStorage = PersonalStorage.FromFile(SourceOSTPath);
                            try
                            {
                                foreach (var sourceFile in FolderList)
                                {
                                    // Only folders whose tree node is checked are imported.
                                    if (CheckFolderForSave(sourceFile.FullPath))
                                    {
                                        try
                                        {
                                            // The folder is looked up again by EntryId in the
                                            // storage just opened. Folders with no items are
                                            // skipped, so no empty destination folders are created
                                            // for them.
                                            FolderInfo folderInfo = personalStorage.GetFolderById(sourceFile.folderInfo.EntryId);
                                            if (folderInfo.ContentCount > 0)
                                            {
                                                string folderDestinationPath = folderInfo.RetrieveFullPath();
                                                // The storage's root name is stripped so the
                                                // destination path starts at the first real folder.
                                                // If the path were "Top of Personal Folders\Inbox",
                                                // it would become "Inbox".
                                                folderDestinationPath = folderDestinationPath.Replace("Top of Personal Folders\\", "");
                                                folderDestinationPath = folderDestinationPath.Replace("Top of Personal Folders\\", "");
                                                CurrentFolder = InitFolderPathID(folderDestinationPath, folderInfo.ContainerClass);
                                                try
                                                {
                                                    if (label6.InvokeRequired)
                                                    {
                                                        this.label6.Invoke(new MethodInvoker(() =>
                                                        {
                                                            objectListView1.RefreshObject(sfl);
                                                            label6.Text = "Please wait.. InProgress";
                                                        }));
                                                    }
                                                    else
                                                    {
                                                        objectListView1.RefreshObject(sfl);
                                                        label6.Text = "Please wait.. InProgress";
                                                    }
                                                    // Contents are listed once per folder, and the count
                                                    // sets both the progress range and the total shown
                                                    // in the label.
                                                    MessageInfoCollection messageInfos = folderInfo.GetContents();
                                                    if (label6.InvokeRequired)
                                                    {
                                                        this.label6.Invoke(new MethodInvoker(() =>
                                                        {
                                                            // The maximum is one above the count, so the value
                                                            // i, which reaches at most the count, stays in
                                                            // range. For example, 5 messages give a maximum of 6
                                                            // and a last value of 5.
                                                            progressBar1.Maximum = messageInfos.Count + 1;
                                                            label6.Text = "Extracting Folder: ( " + folderInfo.RetrieveFullPath() + " )";
                                                        }));
                                                    }
                                                    else
                                                    {
                                                        progressBar1.Maximum = messageInfos.Count + 1;
                                                        label6.Text = "Extracting Folder: ( " + folderInfo.RetrieveFullPath() + " )";
                                                    }

                                                    if (messageInfos.Count > 0)
                                                    {
                                                        int i = 0;
                                                        int counter = messageInfos.Count;
                                                        foreach (MessageInfo msgInfo in messageInfos)
                                                        {
                                                            // Demo and Personal runs stop a folder once i
                                                            // reaches 30, so at most 30 messages per folder get
                                                            // through without an exception. A message that
                                                            // throws does not advance i, so it does not use up
                                                            // the allowance.
                                                            if ((SoftwareAs == "Demo" || Plan == "Personal") && (i > 29))
                                                            {
                                                                break;
                                                            }
                                                            try
                                                            {

                                                                MapiMessage message = personalStorage.ExtractMessage(msgInfo);
                                                                bool isOutsideDateRange = false;

                                                                // A message outside the date range is skipped. Only
                                                                // messages delivered strictly inside the picked range
                                                                // are imported, and with filtering off every message
                                                                // is imported.
                                                                if (checkBox1.Checked)
                                                                {
                                                                    if (IsBetween(message.DeliveryTime, dateTimePicker1.Value, dateTimePicker2.Value))
                                                                    {
                                                                        isOutsideDateRange = false;
                                                                    }
                                                                    else
                                                                    {
                                                                        isOutsideDateRange = true;
                                                                    }
                                                                }
                                                                if (!isOutsideDateRange)
                                                                {
                                                                    // Message classes are tested by lowercase substring,
                                                                    // in order. Anything containing "activity" is
                                                                    // skipped; then appointment, task, sticky and
                                                                    // contact pick their importer, and the rest, for
                                                                    // example "IPM.Schedule.Meeting.Request", go in as
                                                                    // mail.
                                                                    if (!message.MessageClass.ToLower().Contains("activity"))
                                                                    {
                                                                        if (message.MessageClass.ToLower().Contains("appointment"))
                                                                        {
                                                                            ImportAppointmentItems(CurrentFolder.Id, message);
                                                                        }
                                                                        else if (message.MessageClass.ToLower().Contains("task"))
                                                                        {
                                                                            ImportTaskItems(CurrentFolder.Id, message);
                                                                        }
                                                                        else if (message.MessageClass.ToLower().Contains("sticky"))
                                                                        {
                                                                            ImportStickyNoteItems(CurrentFolder.Id, message);
                                                                        }
                                                                        else if (message.MessageClass.ToLower().Contains("contact"))
                                                                        {
                                                                            ImportContactItems(CurrentFolder.Id, message);
                                                                        }
                                                                        else
                                                                        {
                                                                            ImportMailItems(CurrentFolder.Id, message);

                                                                        }
                                                                    }

                                                                }

                                                                // i counts every message that got this far, whether
                                                                // imported, skipped by date or skipped as an
                                                                // activity. Invoke runs the lambda before returning,
                                                                // so the captured i and message still hold this
                                                                // message's values when the label is updated.
                                                                i++;
                                                                if (label6.InvokeRequired)
                                                                {
                                                                    this.label6.Invoke(new MethodInvoker(() =>
                                                                    {
                                                                        progressBar1.Value = i;
                                                                        if (message.Subject != null)
                                                                        {
                                                                            label6.Text = "Saving Message " + i + "/" + counter + ": ( " + message.Subject + " )";
                                                                        }
                                                                    }));
                                                                }
                                                                else
                                                                {
                                                                    if (message.Subject != null)
                                                                    {
                                                                        label6.Text = "Saving Message " + i + "/" + counter + ": ( " + message.Subject + " )";
                                                                    }
                                                                }
                                                            }
                                                            catch (Exception)
                                                            {
                                                                // An exception while extracting or importing counts
                                                                // as a failed item, and the loop goes on with the
                                                                // next message.
                                                                failedItems++;
                                                            }
                                                        }


                                                    }

                                                }
                                                catch
                                                {

                                                }
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }

                            }
                            finally
                            {
                                // pst and personalStorage are the same object, so disposing it
                                // here ends this file's storage before the next file is opened.
                                if (pst != null)
                                {
                                    pst.Dispose();
                                }
                            }
                        }
                        // A file is marked Completed once its folders have been walked, or
                        // "Completed with errors" when some of its items could not be saved.
                        if (buttonImport.InvokeRequired)
                        {
                            this.buttonImport.Invoke(new MethodInvoker(() =>
                            {
                                // A file whose items all saved shows Completed, and one with any
                                // counted failure shows "Completed with errors". Skipped folders
                                // and date-filtered messages do not count as failures.
                                sfl.Status = failedItems == failedBefore ? "Completed" : "Completed with errors";
                                objectListView1.RefreshObject(sfl);
                            }));
                        }
                        else
                        {
                            sfl.Status = failedItems == failedBefore ? "Completed" : "Completed with errors";
                            objectListView1.RefreshObject(sfl);
                        }
                    }
                    // The closing text reports the run's total number of failures; with 0 it is
                    // the plain success message.
                    string result = failedItems == 0 ? "Saving process has been completed successfully"
                        : "Saving process has been completed, but " + failedItems + " item(s) could not be saved";
                    if (buttonImport.InvokeRequired)
                    {
                        this.buttonImport.Invoke(new MethodInvoker(() =>
                        {
                            buttonImport.Enabled = true;
                            treeView1.Enabled = true;
                            groupBox1.Enabled = true;
                            groupBox2.Enabled = true;
                            groupBox3.Enabled = true;
                            progressBar1.Value = 0;
                            // button5 still closes the form; only its caption changes.
                            this.button5.Text = "Completed";
                            Progresspanel6.Visible = false;
                            loadingCircle.Active = false;
                            label6.Text = result;
                            MessageBox.Show(result, pd.pd_title);
                        }));
                    }
                    else
                    {
                        buttonImport.Enabled = true;
                        treeView1.Enabled = true;
                        groupBox1.Enabled = true;
                        groupBox2.Enabled = true;
                        groupBox3.Enabled = true;
                        progressBar1.Value = 0;
                        this.button5.Text = "Completed";
                        Progresspanel6.Visible = false;
                        loadingCircle.Active = false;
                        label6.Text = result;
                        MessageBox.Show(result, pd.pd_title);
                    }
                }
                catch (Exception ex)
                {
                    // A file that cannot be opened, or any other error, ends the run: the
                    // controls come back and the error is shown.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        // progressBar1 and button5 are left as they were, and the Status of the
                        // file being processed does not get a final value.
                        buttonImport.Enabled = true;
                        treeView1.Enabled = true;
                        groupBox1.Enabled = true;
                        groupBox2.Enabled = true;
                        groupBox3.Enabled = true;
                        Progresspanel6.Visible = false;
                        loadingCircle.Active = false;
                        label6.Text = "Saving process failed : " + ex.Message;
                        MessageBox.Show("Saving process failed : " + ex.Message, pd.pd_title);
                    }));
                }
            }
        }
        #endregion

        /// <summary>
        /// Cascades a check or uncheck to all descendants, so unchecking a file node or a parent
        /// folder excludes its whole subtree from the import. Checking a child does not change its
        /// parent.
        /// </summary>
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Checked)
            {
                SetChildNodesChecked(e.Node, true);
            }
            else
            {
                SetChildNodesChecked(e.Node, false);
            }
        }

        /// <summary>
        /// Closes the form, both before a run and after one has changed the caption to Completed.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Applies a mapping chosen in the Mapping dialog. Every entry whose FilePath equals source
        /// gets destination as its mailbox, and its row is redrawn. Nothing changes when
        /// MailBoxList is empty.
        /// </summary>
        public void ChangeMappingField(string source, string destination)
        {
            if (MailBoxList.Count > 0)
            {
                foreach (var sfd in sourceFileListData)
                {
                    if (sfd.FilePath == source)
                    {
                        sfd.Mailbox = destination;
                        objectListView1.RefreshObject(sfd);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the first entry with this FilePath, or a new empty sourceFileList when none
        /// matches, so the result is never null.
        /// </summary>
        public sourceFileList getSourceFileNode(string filepath)
        {
            sourceFileList sf = new sourceFileList();
            foreach (var sfd in sourceFileListData)
            {
                try
                {
                    if (sfd.FilePath == filepath)
                    {
                        sf = sfd;
                        break;
                    }
                }
                catch
                {

                }

            }
            return sf;
        }
        /// <summary>
        /// Opens the Mapping dialog for the selected row, first selecting row 0 when nothing is
        /// selected. Nothing opens when the file text is empty, when MailBoxList is empty or when a
        /// dialog is already open.
        /// </summary>
        public void ColumnMapping()
        {
            sourceFileList files = null;
            if (objectListView1.Items.Count > 0)
            {
                if (objectListView1.SelectedItem == null)
                {
                    objectListView1.Items[0].Selected = true;
                    objectListView1.Select();
                }
                if (objectListView1.SelectedItem != null)
                {
                    // By the column order set in InitializeComponent, the row's text is its
                    // FilePath and SubItems[1] is its Mailbox.
                    string sourcefile = objectListView1.SelectedItem.Text;
                    string mapping = objectListView1.SelectedItem.SubItems[1].Text;
                    if (sourcefile != "" && MailBoxList.Count > 0)
                    {
                        if (mappingForm == null)
                        {
                            files = getSourceFileNode(sourcefile);
                            mappingForm = new Mapping();
                            mappingForm.Owner = this;
                            mappingForm.CurrentPSTFile = sourcefile;
                            mappingForm.OutlookMappingText = mapping;
                            mappingForm.MailBoxList = MailBoxList;
                            mappingForm.NodeData = files;
                            mappingForm.exchange_client = exchange_client;
                            mappingForm.StartPosition = FormStartPosition.CenterParent;
                            // On close, the new mailbox is applied only when the dialog sets
                            // changeAction. mappingForm is then cleared so the next click can open
                            // a new dialog.
                            mappingForm.FormClosed += (_, arg) =>
                            {
                                if (mappingForm != null)
                                {
                                    if (mappingForm.changeAction)
                                    {
                                        string source = mappingForm.CurrentPSTFile;
                                        string map = mappingForm.OutlookMappingText;
                                        ChangeMappingField(source, map);
                                        files = mappingForm.NodeData;
                                    }
                                    mappingForm = null;
                                }
                                this.Enabled = true;
                            };
                            // ShowDialog blocks until the dialog closes, and FormClosed has run by
                            // the time it returns.
                            mappingForm.ShowDialog();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Mailbox that CreateFolder writes into; empty means exchange_client's own mailbox. Load
        /// sets it to defaultusername, and LoadData sets it to each file's Mailbox in turn.
        /// </summary>
        string currentmailbox = "";
        private void objectListView1_Click(object sender, EventArgs e)
        {
            ColumnMapping();
        }

        /// <summary>
        /// Pressing Enter on the file list opens the mapping dialog, just as a click does.
        /// </summary>
        private void objectListView1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == Convert.ToChar(Keys.Return))
            {
                ColumnMapping();
            }
        }

        #region "Designer"
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        /// <summary>
        /// Its Click runs button3_Click, which starts the import, and LoadData disables it for the
        /// length of a run.
        /// </summary>
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ProgressBar progressBar1;
        /// <summary>
        /// Image order set in InitializeComponent: 0 icon, 1 calendar, 2 contacts, 3 deleted, 4
        /// draft, 5 inbox, 6 journal, 7 junk mail, 8 notes, 9 task, 10 personal. GetImageIndex
        /// returns these indices.
        /// </summary>
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.GroupBox groupBox5;
        /// <summary>
        /// Turns on the date filter in LoadData, with dateTimePicker1 as the start and
        /// dateTimePicker2 as the end.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.DateTimePicker dateTimePicker2;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Hidden until LoadData starts a run, and hidden again when the run ends or fails.
        /// </summary>
        private System.Windows.Forms.Panel Progresspanel6;
        private MRG.Controls.UI.LoadingCircle loadingCircle;
        private System.Windows.Forms.Label loadingStatus;
        /// <summary>
        /// Checked by default in InitializeComponent, so root migration is on unless the user
        /// clears it.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxRoot;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Runs in virtual mode over sourceFileListData. Rows show FilePath, Mailbox and Status
        /// through the columns' AspectName values, and RefreshObject redraws one row.
        /// </summary>
        private FastObjectListView objectListView1;
        private OLVColumn FilePath;
        private OLVColumn olvColumn2;
        private OLVColumn olvColumn1;

        /// <summary>
        /// Disposes the designer's component container, which holds imageList1.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires their events: Load to Office365_Load, the
        /// list's Click and KeyPress to the mapping dialog, the tree's AfterCheck to the check
        /// cascade, and the Cancel buttons to Close. Layout is suspended while children are added
        /// and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Office365));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.objectListView1 = new FastObjectListView();
            this.FilePath = new OLVColumn();
            this.olvColumn2 = new OLVColumn();
            this.olvColumn1 = new OLVColumn();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBoxRoot = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.button4 = new System.Windows.Forms.Button();
            this.buttonImport = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.Progresspanel6 = new System.Windows.Forms.Panel();
            this.loadingCircle = new MRG.Controls.UI.LoadingCircle();
            this.loadingStatus = new System.Windows.Forms.Label();
            this.button5 = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.Progresspanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.objectListView1);
            this.groupBox1.Location = new System.Drawing.Point(235, 45);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(490, 184);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "    Step 1:   Mapping OST File to Office 365 Mailbox Account";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
            this.label4.Location = new System.Drawing.Point(246, 163);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(237, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Note : Click to File to Mapping Office365 Mailbox";
            // 
            // objectListView1
            // 
            this.objectListView1.AllColumns.Add(this.FilePath);
            this.objectListView1.AllColumns.Add(this.olvColumn2);
            this.objectListView1.AllColumns.Add(this.olvColumn1);
            this.objectListView1.AllowColumnReorder = true;
            this.objectListView1.AllowDrop = true;
            this.objectListView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.objectListView1.CellEditUseWholeCell = false;
            this.objectListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.FilePath,
            this.olvColumn2,
            this.olvColumn1});
            this.objectListView1.Cursor = System.Windows.Forms.Cursors.Default;
            this.objectListView1.FullRowSelect = true;
            this.objectListView1.GridLines = true;
            this.objectListView1.HeaderUsesThemes = true;
            this.objectListView1.HeaderWordWrap = true;
            this.objectListView1.HideSelection = false;
            this.objectListView1.HighlightBackgroundColor = System.Drawing.Color.Empty;
            this.objectListView1.HighlightForegroundColor = System.Drawing.Color.Empty;
            this.objectListView1.IncludeColumnHeadersInCopy = true;
            this.objectListView1.Location = new System.Drawing.Point(10, 30);
            this.objectListView1.Name = "objectListView1";
            this.objectListView1.RowHeight = 20;
            this.objectListView1.SelectColumnsOnRightClickBehaviour = ObjectListView.ColumnSelectBehaviour.Submenu;
            this.objectListView1.ShowGroups = false;
            this.objectListView1.ShowImagesOnSubItems = true;
            this.objectListView1.Size = new System.Drawing.Size(475, 128);
            this.objectListView1.TabIndex = 6;
            this.objectListView1.UseCompatibleStateImageBehavior = false;
            this.objectListView1.UseSubItemCheckBoxes = true;
            this.objectListView1.View = System.Windows.Forms.View.Details;
            this.objectListView1.VirtualMode = true;
            this.objectListView1.Click += new System.EventHandler(this.objectListView1_Click);
            this.objectListView1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.objectListView1_KeyPress);
            // 
            // FilePath
            // 
            this.FilePath.AspectName = "FilePath";
            this.FilePath.Text = "File Path";
            this.FilePath.Width = 215;
            // 
            // olvColumn2
            // 
            this.olvColumn2.AspectName = "Mailbox";
            this.olvColumn2.Text = "Exchange Mailbox";
            this.olvColumn2.Width = 189;
            // 
            // olvColumn1
            // 
            this.olvColumn1.AspectName = "Status";
            this.olvColumn1.Text = "Status";
            this.olvColumn1.Width = 64;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkBoxRoot);
            this.groupBox2.Controls.Add(this.groupBox5);
            this.groupBox2.Controls.Add(this.button4);
            this.groupBox2.Controls.Add(this.buttonImport);
            this.groupBox2.Location = new System.Drawing.Point(232, 235);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(488, 197);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Step 2 :   Click Next Button to Start Importing to Office 365 or Exchange Server Account";
            // 
            // checkBoxRoot
            // 
            this.checkBoxRoot.AutoSize = true;
            this.checkBoxRoot.Checked = true;
            this.checkBoxRoot.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxRoot.Location = new System.Drawing.Point(14, 29);
            this.checkBoxRoot.Name = "checkBoxRoot";
            this.checkBoxRoot.Size = new System.Drawing.Size(131, 17);
            this.checkBoxRoot.TabIndex = 31;
            this.checkBoxRoot.Text = "Migrate to Root Folder";
            this.checkBoxRoot.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.checkBox1);
            this.groupBox5.Controls.Add(this.label5);
            this.groupBox5.Controls.Add(this.label7);
            this.groupBox5.Controls.Add(this.dateTimePicker2);
            this.groupBox5.Controls.Add(this.dateTimePicker1);
            this.groupBox5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox5.Location = new System.Drawing.Point(6, 66);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(481, 86);
            this.groupBox5.TabIndex = 30;
            this.groupBox5.TabStop = false;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(8, 0);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(108, 17);
            this.checkBox1.TabIndex = 4;
            this.checkBox1.Text = "Message Filtering";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(18, 60);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(52, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "End Date";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(19, 33);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(55, 13);
            this.label7.TabIndex = 2;
            this.label7.Text = "Start Date";
            // 
            // dateTimePicker2
            // 
            this.dateTimePicker2.Location = new System.Drawing.Point(76, 56);
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.Size = new System.Drawing.Size(392, 20);
            this.dateTimePicker2.TabIndex = 1;
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Location = new System.Drawing.Point(76, 29);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(392, 20);
            this.dateTimePicker1.TabIndex = 0;
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(267, 159);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(110, 28);
            this.button4.TabIndex = 3;
            this.button4.Text = "Cancel";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // buttonImport
            // 
            this.buttonImport.Location = new System.Drawing.Point(109, 159);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new System.Drawing.Size(152, 28);
            this.buttonImport.TabIndex = 2;
            this.buttonImport.Text = "Next :- Start Processing";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.button3_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.treeView1);
            this.groupBox3.Location = new System.Drawing.Point(2, 45);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(227, 518);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Choose  Folder Tree For Saving";
            // 
            // treeView1
            // 
            this.treeView1.CheckBoxes = true;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.FullRowSelect = true;
            this.treeView1.HideSelection = false;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.Location = new System.Drawing.Point(3, 16);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(221, 499);
            this.treeView1.TabIndex = 21;
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "icon.png");
            this.imageList1.Images.SetKeyName(1, "CALENDAR.ico");
            this.imageList1.Images.SetKeyName(2, "CONTACTS.ico");
            this.imageList1.Images.SetKeyName(3, "DELETED.ico");
            this.imageList1.Images.SetKeyName(4, "DRAFT.ico");
            this.imageList1.Images.SetKeyName(5, "INBOX.ico");
            this.imageList1.Images.SetKeyName(6, "JOURNAL.ico");
            this.imageList1.Images.SetKeyName(7, "JUNKMAIL.ico");
            this.imageList1.Images.SetKeyName(8, "NOTES.ico");
            this.imageList1.Images.SetKeyName(9, "TASK.ico");
            this.imageList1.Images.SetKeyName(10, "personal.ico");
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.Progresspanel6);
            this.groupBox4.Controls.Add(this.button5);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Controls.Add(this.progressBar1);
            this.groupBox4.Location = new System.Drawing.Point(232, 444);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(490, 119);
            this.groupBox4.TabIndex = 5;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Step 3:  Start Import Items Processing";
            // 
            // Progresspanel6
            // 
            this.Progresspanel6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Progresspanel6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Progresspanel6.Controls.Add(this.loadingCircle);
            this.Progresspanel6.Controls.Add(this.loadingStatus);
            this.Progresspanel6.Location = new System.Drawing.Point(270, 78);
            this.Progresspanel6.Name = "Progresspanel6";
            this.Progresspanel6.Size = new System.Drawing.Size(214, 31);
            this.Progresspanel6.TabIndex = 23;
            this.Progresspanel6.Visible = false;
            // 
            // loadingCircle
            // 
            this.loadingCircle.Active = false;
            this.loadingCircle.BackColor = System.Drawing.Color.Transparent;
            this.loadingCircle.Color = System.Drawing.Color.DarkGray;
            this.loadingCircle.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.loadingCircle.InnerCircleRadius = 5;
            this.loadingCircle.Location = new System.Drawing.Point(0, 3);
            this.loadingCircle.Name = "loadingCircle";
            this.loadingCircle.NumberSpoke = 12;
            this.loadingCircle.OuterCircleRadius = 11;
            this.loadingCircle.RotationSpeed = 80;
            this.loadingCircle.Size = new System.Drawing.Size(37, 24);
            this.loadingCircle.SpokeThickness = 2;
            this.loadingCircle.StylePreset = MRG.Controls.UI.LoadingCircle.StylePresets.MacOSX;
            this.loadingCircle.TabIndex = 15;
            this.loadingCircle.Text = "loadingCircle";
            // 
            // loadingStatus
            // 
            this.loadingStatus.AutoSize = true;
            this.loadingStatus.Location = new System.Drawing.Point(38, 7);
            this.loadingStatus.Name = "loadingStatus";
            this.loadingStatus.Size = new System.Drawing.Size(157, 13);
            this.loadingStatus.TabIndex = 0;
            this.loadingStatus.Text = "Please wait ... Work in Progress";
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(155, 78);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(101, 29);
            this.button5.TabIndex = 2;
            this.button5.Text = "Cancel";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 33);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(52, 13);
            this.label6.TabIndex = 1;
            this.label6.Text = "---------------";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(6, 57);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(478, 4);
            this.progressBar1.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(2, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(723, 43);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // Office365
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(725, 573);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Office365";
            this.Text = "Office 365 & Exchange Server Saving Options";
            this.Load += new System.EventHandler(this.Office365_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.Progresspanel6.ResumeLayout(false);
            this.Progresspanel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
