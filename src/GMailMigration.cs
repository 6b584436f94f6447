/*
 * Copies mail folders from one or more local personal-storage files to an IMAP mailbox, with the
 * user picking folders in a checkbox tree. The caller fills sourceFileListData, tempPath, pd,
 * SoftwareAs and Plan before the form is shown, and Load builds the tree from those files. The
 * connect button runs the IMAP login on a worker thread, while the UI thread pumps messages and
 * polls the shared connecting_thread and errormessage fields. Once connected, the next button runs
 * LoadData on a BackgroundWorker. LoadData walks each checked folder, recreates its path on the
 * server through InitFolderPathID and CreateFolder, and appends each mail message as a temporary
 * EML file, marshalling every UI change through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net.Mail;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Aspose.Email;
using System.IO;
using MRG.Controls.UI;
using System.Net.Http;
using System.Threading.Tasks;

namespace SellaRex
{
    public partial class GMailMigration : Form
    {
        public TreeView treeView { get; set; }
        /// <summary>
        /// Compared with "Demo" in LoadData. Together with Plan, it decides whether each folder is
        /// cut off after 30 messages.
        /// </summary>
        public string SoftwareAs { get; set; }
        /// <summary>
        /// Set to the current file's FileName for each source file in LoadData.
        /// </summary>
        public string DestinationStoreName { get; set; }
        /// <summary>
        /// Path of the storage file being copied. LoadData sets it for each source file and opens
        /// it with PersonalStorage.FromFile.
        /// </summary>
        public string SourceOSTPath { get; set; }
        /// <summary>
        /// Folder list of the most recently visited source file. Both PopulateTreeView and LoadData
        /// overwrite it for each file, so after either loop it holds the last file's list.
        /// </summary>
        public List<clsFolderList> FolderList { get; set; }
        /// <summary>
        /// IMAP client shared by the connect thread and the copy worker. Each connect attempt
        /// replaces it with a new instance, and the form's Dispose releases whichever instance is
        /// current.
        /// </summary>
        private ImapClient imapclientservices = new ImapClient();
        /// <summary>
        /// Every tree node created by PopulateTreeView, across all source files. CheckFolderForSave
        /// searches only this list, so a folder whose node is absent here is never copied.
        /// </summary>
        private List<TreeNode> ListTreeNode = new List<TreeNode>();     
        /// <summary>
        /// Becomes true only after a successful folder listing. It is read by the UI-thread wait
        /// loop and by button3_Click, which refuses to start a copy while it is false.
        /// </summary>
        bool connecting_thread = false;
        private string SERVER = "GMailMigration";
        /// <summary>
        /// Non-empty means the last connect attempt failed. The wait loop in ConnecttoIMAPServer
        /// stops on it, and button1_Click shows its text to the user.
        /// </summary>
        private string errormessage = "";
        /// <summary>
        /// These fields carry the connect parameters from the UI thread to ConnectGMailMigration,
        /// which runs with no arguments on its own thread.
        /// </summary>
        private string username = "";
        private string password = "";
        private string exchange_version = "";
        private string domain_name = "";
        private string security_option = "Auto";
        private string imap_server_name = "imap.gmail.com";
        private string imap_port = "993";
        /// <summary>
        /// Replaced by the server's own spelling of the inbox name when connecting to a host other
        /// than the two named in ConnectImapClient.
        /// </summary>
        private string rootFolder = "Inbox";
        /// <summary>
        /// Storage opened for the current source file in LoadData. The same object is also held in
        /// the local pst there and is disposed after that file.
        /// </summary>
        private PersonalStorage personalStorage;
        /// <summary>
        /// Folder listing taken at connect time. InitFolderPathID falls back to its Inbox entry
        /// when a destination folder cannot be created.
        /// </summary>
        private ImapFolderInfoCollection folderInfoColl;
        /// <summary>
        /// Destination folder for the source folder currently being copied.
        /// ImportGMailMigrationServer skips every message while it is null.
        /// </summary>
        private ImapFolderInfo CurrentFolder;
        /// <summary>
        /// Its pd_title is the caption of every message box in this form, so it must be set before
        /// the user can trigger any of them.
        /// </summary>
        public Product pd { get; set; }
        public string Plan { get; set; }
 
        /// <summary>
        /// Directory for the temporary EML files written by ImportMailItems. The file name is
        /// appended after a backslash, so this value should carry no trailing separator of its own.
        /// </summary>
        public string tempPath { get; set; }
        /// <summary>
        /// Source files, each with a path, a name and a folder list. When this is null, the tree
        /// stays empty and LoadData returns at once.
        /// </summary>
        public List<sourceFileList> sourceFileListData { get; set; }
   
  
        /// <summary>
        /// Only builds the controls. The tree is filled later in Load, so the public properties
        /// must be set between construction and showing the form.
        /// </summary>
        public GMailMigration()
        {
            InitializeComponent();
        }
               
        /// <summary>
        /// Builds the full tree with every node checked and expanded, then selects the Auto entry.
        /// FindString matches by prefix, so it returns index 0 in the list Auto, None, SSLAuto,
        /// SSLExplicit, SSLImplicit.
        /// </summary>
        private void GMailMigration_Load(object sender, EventArgs e)
        {
            PopulateTreeView("All");
            treeView1.ExpandAll();
            int index = cmbSecurity.FindString("Auto");
            cmbSecurity.SelectedIndex = index;           
        }

        /// <summary>
        /// Closing the form also disposes the IMAP client through the form's Dispose override.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }
            
        /// <summary>
        /// Picks an index into imageList1 (0 icon.png, 1 calendar, 2 contacts, 3 deleted, 4 draft,
        /// 5 inbox, 6 journal, 7 junk, 8 notes, 9 task, 10 personal). Checks run top to bottom and
        /// the first match wins, so names beat classes: a folder named Inbox whose class contains
        /// IPF.Task gets 5, while a folder named Archive with class IPF.Contact gets 2. Any
        /// unmatched name gets 10.
        /// </summary>
        private int GetImageIndex(string FolderName, string FolderClass)
        {
            int imageidx = 0;
            // ProductName here is the form's inherited Control property, taken from the
            // application's assembly information.
            if (FolderName == ProductName)
            {
                imageidx = 0;
            }
            else if (FolderName == "Trash" || FolderName == "Deleted Items")
            {
                imageidx = 3;
            }
            else if (FolderName == "Sent" || FolderName == "Sent Items")
            {
                imageidx = 10;
            }
            else if (FolderName == "Meetings By Category")
            {
                imageidx = 9;
            }
            else if (FolderName == "JunkMail")
            {
                imageidx = 7;
            }
            else if (FolderName == "Inbox")
            {
                imageidx = 5;
            }
            else if (FolderName == "Follow-Up")
            {
                imageidx = 10;
            }
            else if (FolderName == "Drafts")
            {
                imageidx = 4;
            }
            else if (FolderName == "Contacts" || FolderClass.Contains("IPF.Contact") || FolderClass.Contains("IPM.Contact"))
            {
                imageidx = 2;
            }
            else if (FolderName == "Calendar" || FolderClass.Contains("IPF.Appointment") || FolderClass.Contains("IPM.Appointment"))
            {
                imageidx = 1;
            }
            else if (FolderName == "Notes" || FolderClass.Contains("IPF.StickyNote") || FolderClass.Contains("IPM.StickyNote"))
            {
                imageidx = 8;
            }
            else if (FolderName == "Journal" || FolderClass.Contains("IPF.Journal") || FolderClass.Contains("IPM.Journal"))
            {
                imageidx = 6;
            }
            else if (FolderName == "All")
            {
                imageidx = 10;
            }
            else if (FolderName == "To do's" || FolderName == "Alarms" || FolderName == "Task" || FolderClass.Contains("IPF.Task") || FolderClass.Contains("IPM.Task"))
            {
                imageidx = 9;
            }
            else if (FolderName == "Personal")
            {
                imageidx = 10;
            }
            else if (FolderName == "Incomplete")
            {
                imageidx = 10;
            }
            else if (FolderName == "Completed")
            {
                imageidx = 10;
            }
            else
            {
                imageidx = 10;
            }
            return imageidx;
        }

        /// <summary>
        /// Adds one root node per source file, keyed and labelled by its file path with the
        /// personal icon. Under that root it adds one node per path segment of each folder. Node
        /// keys are the cumulative relative path with a trailing backslash, so folders sharing a
        /// prefix reuse the same parent. "All" takes every folder and checks each new node; the
        /// other values keep only folders whose container class contains a given word.
        /// </summary>
        private void PopulateTreeView(string FolderCls)
        {
            if (sourceFileListData == null)
            {
                return;
            }

            foreach (sourceFileList sfl in sourceFileListData)
            {
                int img = 10;

                TreeNode rootnode = treeView1.Nodes.Add(sfl.FilePath, sfl.FilePath, img, img);
                rootnode.Checked = true;
                // Overwrites the shared FolderList with this file's list.
                FolderList = sfl.FolderList;
                char slash = '\\';

                if (FolderList != null)
                {

                    foreach (clsFolderList f in FolderList)
                    {
                        if (FolderCls == "All")
                        {
                            string nodePath = "";

                            TreeNode subtree = null;
                            string folderFullPath = f.FullPath;

                            // A folder without a full path gets no node, so CheckFolderForSave
                            // never finds it and LoadData skips it.
                            if (folderFullPath != null)
                            {
                                // Strips the root node's text (the file path) wherever it occurs.
                                // Example: "C:\m.pst\Inbox\Work" with root "C:\m.pst" becomes
                                // "\Inbox\Work", which splits into "", "Inbox" and "Work". The
                                // empty piece is ignored below.
                                folderFullPath = folderFullPath.Replace(rootnode.Text, "");
                                foreach (string folderval in folderFullPath.Split(slash))
                                {

                                    if (folderval != "")
                                    {
                                        // Continuing the example, nodePath becomes "Inbox\" and
                                        // then "Inbox\Work\". These are node keys, not the
                                        // displayed text, which is the single segment.
                                        nodePath = nodePath + folderval + slash;
                                        img = GetImageIndex(folderval, f.folderInfo.ContainerClass);
                                        // Find searches every descendant of this file's root by
                                        // key. The same relative path under two different files
                                        // therefore stays separate, and an existing node becomes
                                        // the parent for the next segment.
                                        TreeNode[] treenode = rootnode.Nodes.Find(nodePath, true);
                                        if (treenode.Length == 0)
                                        {
                                            // The first missing segment of this folder hangs off
                                            // the root. Later missing segments nest under the node
                                            // made or found for the previous segment.
                                            if (subtree == null)
                                            {
                                                subtree = rootnode.Nodes.Add(nodePath, folderval, img, img);
                                                // Only newly created nodes are listed. A reused node
                                                // was already listed when it was made.
                                                ListTreeNode.Add(subtree);

                                                // Checking the node raises AfterCheck, which checks
                                                // its descendants. A node that has just been created
                                                // has none at this point.
                                                subtree.Checked = true;
                                            }
                                            else
                                            {
                                                subtree = subtree.Nodes.Add(nodePath, folderval, img, img);
                                                ListTreeNode.Add(subtree);
                                                subtree.Checked = true;
                                            }
                                        }
                                        else
                                        {
                                            subtree = treenode[0];
                                        }
                                        subtree.Expand();
                                    }
                                }
                            }

                        }
                        else if (FolderCls == "contact")
                        {
                            string nodePath = "";
                            TreeNode subtree = null;
                            string folderFullPath = f.FullPath;

                            if (folderFullPath != null)
                            {
                                // The contact view keeps only folders whose container class
                                // contains "contact" in any case. Unlike the All view, it leaves
                                // new nodes unchecked.
                                if (f.folderInfo.ContainerClass.ToLower().Contains("contact"))
                                {
                                    folderFullPath = folderFullPath.Replace(rootnode.Text, "");
                                    foreach (string folderval in folderFullPath.Split(slash))
                                    {
                                        if (folderval != "")
                                        {
                                            nodePath = nodePath + folderval + slash;
                                            img = GetImageIndex(folderval, f.folderInfo.ContainerClass);
                                            TreeNode[] treenode = rootnode.Nodes.Find(nodePath, true);
                                            if (treenode.Length == 0)
                                            {
                                                if (subtree == null)
                                                {
                                                    subtree = rootnode.Nodes.Add(nodePath, folderval, img, img);
                                                    ListTreeNode.Add(subtree);
                                                }
                                                else
                                                {
                                                    subtree = subtree.Nodes.Add(nodePath, folderval, img, img);
                                                    ListTreeNode.Add(subtree);
                                                }
                                            }
                                            else
                                            {
                                                subtree = treenode[0];
                                            }
                                            subtree.Expand();
                                        }
                                    }
                                }
                            }
                        }
                        else if (FolderCls == "calendar")
                        {
                            string nodePath = "";
                            TreeNode subtree = null;
                            string folderFullPath = f.FullPath;
                            if (folderFullPath != null)
                            {
                                // The calendar view keeps folders whose container class contains
                                // "appointment" in any case. New nodes stay unchecked.
                                if (f.folderInfo.ContainerClass.ToLower().Contains("appointment"))
                                {
                                    folderFullPath = folderFullPath.Replace(rootnode.Text, "");
                                    foreach (string folderval in folderFullPath.Split(slash))
                                    {
                                        if (folderval != "")
                                        {
                                            nodePath = nodePath + folderval + slash;
                                            img = GetImageIndex(folderval, f.folderInfo.ContainerClass);
                                            TreeNode[] treenode = rootnode.Nodes.Find(nodePath, true);
                                            if (treenode.Length == 0)
                                            {
                                                if (subtree == null)
                                                {
                                                    subtree = rootnode.Nodes.Add(nodePath, folderval, img, img);
                                                    ListTreeNode.Add(subtree);
                                                }
                                                else
                                                {
                                                    subtree = subtree.Nodes.Add(nodePath, folderval, img, img);
                                                    ListTreeNode.Add(subtree);
                                                }
                                            }
                                            else
                                            {
                                                subtree = treenode[0];
                                            }
                                            subtree.Expand();
                                        }
                                    }
                                }
                            }
                        }
                        else if (FolderCls == "notes")
                        {
                            string nodePath = "";
                            TreeNode subtree = null;
                            string folderFullPath = f.FullPath;
                            if (folderFullPath != null)
                            {
                                // The notes view keeps folders whose container class contains
                                // "stickynote" in any case.
                                if (f.folderInfo.ContainerClass.ToLower().Contains("stickynote"))
                                {
                                    folderFullPath = folderFullPath.Replace(rootnode.Text, "");
                                    foreach (string folderval in folderFullPath.Split(slash))
                                    {
                                        if (folderval != "")
                                        {
                                            nodePath = nodePath + folderval + slash;
                                            img = GetImageIndex(folderval, f.folderInfo.ContainerClass);
                                            TreeNode[] treenode = rootnode.Nodes.Find(nodePath, true);
                                            if (treenode.Length == 0)
                                            {
                                                if (subtree == null)
                                                {
                                                    subtree = rootnode.Nodes.Add(nodePath, folderval, img, img);
                                                    ListTreeNode.Add(subtree);
                                                }
                                                else
                                                {
                                                    subtree = subtree.Nodes.Add(nodePath, folderval, img, img);
                                                    ListTreeNode.Add(subtree);
                                                }
                                            }
                                            else
                                            {
                                                subtree = treenode[0];
                                            }
                                            subtree.Expand();
                                        }
                                    }
                                }
                            }
                        }
                        else if (FolderCls == "task")
                        {
                            string nodePath = "";
                            TreeNode subtree = null;
                            string folderFullPath = f.FullPath;
                            if (folderFullPath != null)
                            {
                                // The task view keeps folders whose container class contains
                                // "task" in any case.
                                if (f.folderInfo.ContainerClass.ToLower().Contains("task"))
                                {
                                    folderFullPath = folderFullPath.Replace(rootnode.Text, "");
                                    foreach (string folderval in folderFullPath.Split(slash))
                                    {
                                        if (folderval != "")
                                        {
                                            nodePath = nodePath + folderval + slash;
                                            img = GetImageIndex(folderval, f.folderInfo.ContainerClass);
                                            TreeNode[] treenode = rootnode.Nodes.Find(nodePath, true);
                                            if (treenode.Length == 0)
                                            {
                                                if (subtree == null)
                                                {
                                                    subtree = rootnode.Nodes.Add(nodePath, folderval, img, img);
                                                    ListTreeNode.Add(subtree);
                                                }
                                                else
                                                {
                                                    subtree = subtree.Nodes.Add(nodePath, folderval, img, img);
                                                    ListTreeNode.Add(subtree);
                                                }
                                            }
                                            else
                                            {
                                                subtree = treenode[0];
                                            }
                                            subtree.Expand();
                                        }
                                    }
                                }
                            }
                        }
                        else if (FolderCls == "journal")
                        {
                            string nodePath = "";
                            TreeNode subtree = null;
                            string folderFullPath = f.FullPath;
                            if (folderFullPath != null)
                            {
                                // The journal view keeps folders whose container class contains
                                // "journal" in any case.
                                if (f.folderInfo.ContainerClass.ToLower().Contains("journal"))
                                {
                                    folderFullPath = folderFullPath.Replace(rootnode.Text, "");
                                    foreach (string folderval in folderFullPath.Split(slash))
                                    {
                                        if (folderval != "")
                                        {
                                            nodePath = nodePath + folderval + slash;
                                            img = GetImageIndex(folderval, f.folderInfo.ContainerClass);
                                            TreeNode[] treenode = rootnode.Nodes.Find(nodePath, true);
                                            if (treenode.Length == 0)
                                            {
                                                if (subtree == null)
                                                {
                                                    subtree = rootnode.Nodes.Add(nodePath, folderval, img, img);
                                                    // Unlike the other filtered views, the journal view
                                                    // checks each new node.
                                                    subtree.Checked = true;
                                                    ListTreeNode.Add(subtree);
                                                }
                                                else
                                                {
                                                    subtree = subtree.Nodes.Add(nodePath, folderval, img, img);
                                                    subtree.Checked = true;
                                                    ListTreeNode.Add(subtree);
                                                }
                                            }
                                            else
                                            {
                                                subtree = treenode[0];
                                            }
                                            subtree.Expand();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Validates the input in a fixed order: address present, password present, address well
        /// formed, security option, then port. Each failure focuses a field and stops the method.
        /// After that it blocks in ConnecttoIMAPServer and reads connecting_thread. On success the
        /// login box is disabled so the settings cannot change; on failure the collected error text
        /// is shown.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(txtusername.Text))
            {
                MessageBox.Show("Enter Office 365 Email-address", pd.pd_title);
                txtusername.Focus();
                return;
            }
            if (String.IsNullOrEmpty(txtGMailMigrationpassword.Text))
            {
                MessageBox.Show("Enter Office 365 Password", pd.pd_title);
                txtGMailMigrationpassword.Focus();
                return;
            }
          
            // IsValidEmail accepts only a bare address, so an entry with a display name such as
            // "Mail <x@host>" is rejected.
            if (!IsValidEmail(txtusername.Text))
            {
                MessageBox.Show("Enter a valid Office 365 Email-address.", pd.pd_title);
                txtusername.Focus();
                return;
            }

            if (String.IsNullOrEmpty(cmbSecurity.Text))
            {
                MessageBox.Show("Select Security Options.", pd.pd_title);
                cmbSecurity.Focus();
                return;
            }

            if (String.IsNullOrEmpty(textBoxPort.Text))
            {
                MessageBox.Show("Select Security Options.", pd.pd_title);
                cmbSecurity.Focus();
                return;
            }
            // The wait cursor stays until the connect attempt has either succeeded or produced an
            // error message.
            this.Cursor = Cursors.WaitCursor;
            this.lbl365Connect.Visible = true;
            this.lbl365Connect.Text = "Connecting";
            ConnecttoIMAPServer(txtusername.Text, txtGMailMigrationpassword.Text, cmbSecurity.Text, txtDomainName.Text, textBoxPort.Text);
            this.Cursor = Cursors.Default;

            if (connecting_thread == true)
            {
                lbl365Connect.Text = "Connected";
                groupBox1.Enabled = false;
            }
            else
            {
                lbl365Connect.Text = "Not Connected";
                MessageBox.Show("Unable to connect to Server. You can check Error Description: " + errormessage + "\n\n", pd.pd_title);
            }
        }

        /// <summary>
        /// Copies the arguments into fields, clears both result fields, and starts
        /// ConnectGMailMigration on a new thread. The UI thread then loops, pumping messages and
        /// sleeping 100 ms each time, until connecting_thread turns true or errormessage turns
        /// non-empty.
        /// </summary>
        private void ConnecttoIMAPServer(string username1, string password1, string secuirty_type, string servername, string port)
        {
            username = username1;
            password = password1;
            security_option = secuirty_type;
            imap_server_name = servername;
            imap_port = port;
            // Both results are reset before the thread starts, so values left from an earlier
            // attempt cannot end the wait early.
            connecting_thread = false;
            errormessage = "";
            Thread thr = new Thread(new ThreadStart(ConnectGMailMigration));
            thr.Start();

            while (connecting_thread == false)
            {
                // Pumping is required here. The worker reports progress and errors through Invoke
                // on button1, and those delegates run only when this thread processes its message
                // queue. Without this call the worker would block inside Invoke, and errormessage
                // would never be set.
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
                // A failure is seen here as soon as the worker's Invoke delegate has stored the
                // exception text.
                if (String.IsNullOrEmpty(errormessage) == false)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Thread entry point that stores ConnectImapClient's result in connecting_thread.
        /// Exceptions raised outside ConnectImapClient are swallowed.
        /// </summary>
        private void ConnectGMailMigration()
        {
            try
            {
                // The previous client and its connection are closed here, and
                // ConnectImapClient builds a new one from the current field values.
                imapclientservices.Dispose();
                imapclientservices = null;
                this.connecting_thread = ConnectImapClient(this.username, this.password, this.imap_server_name, this.security_option, this.imap_port);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Builds a new client from the arguments, lists the server's folders, and returns true
        /// only if that listing succeeded. Any exception, including a port that int.Parse rejects,
        /// is caught. Its text is stored in errormessage and shown in the status label, and the
        /// result is false.
        /// </summary>
        private bool ConnectImapClient(string username, string password, string imap_server_name, string secuirty_type, string imap_port)
        {           
            connecting_thread = false;

            try
            {
                imapclientservices = new ImapClient();
                imapclientservices.Host = imap_server_name;
                imapclientservices.Username = username;
                imapclientservices.Password = password;
                // A non-numeric port such as "99a" throws FormatException here, which the outer
                // catch reports like any other connect error.
                imapclientservices.Port = int.Parse(imap_port);
                // Maps the combo text to SecurityOptions. Any text outside the five listed values
                // falls back to Auto.
                if (secuirty_type == "Auto")
                {
                    imapclientservices.SecurityOptions = SecurityOptions.Auto;
                }
                else if (secuirty_type == "None")
                {
                    imapclientservices.SecurityOptions = SecurityOptions.None;
                }
                else if (secuirty_type == "SSLAuto")
                {
                    imapclientservices.SecurityOptions = SecurityOptions.SSLAuto;
                }
                else if (secuirty_type == "SSLExplicit")
                {
                    imapclientservices.SecurityOptions = SecurityOptions.SSLExplicit;
                }
                else if (secuirty_type == "SSLImplicit")
                {
                    imapclientservices.SecurityOptions = SecurityOptions.SSLImplicit;
                }
                else
                {
                    imapclientservices.SecurityOptions = SecurityOptions.Auto;
                }
                try
                {

                    // On the connect thread InvokeRequired is true, so label updates are
                    // marshalled to the UI thread, which is pumping in ConnecttoIMAPServer.
                    if (button1.InvokeRequired)
                    {

                        button1.Invoke((MethodInvoker)delegate
                        {
                            toolStripStatusL1.Text = "Please wait connecting to server";
                        });
                    }
                    else
                    {
                        this.toolStripStatusL1.Text = "Please wait connecting to server";

                    }

                    // The listing is kept in folderInfoColl for the Inbox fallback in
                    // InitFolderPathID. If it fails, the catch below ends the attempt.
                    folderInfoColl = imapclientservices.ListFolders();

                    // For any other host, the listing is scanned for a folder named inbox in any
                    // case. If several match, the last one is kept in rootFolder.
                    if (imap_server_name != "imap.gmail.com" && imap_server_name!= "imap-mail.outlook.com")
                    {                      
                        if (folderInfoColl.Count > 0)
                        {
                            foreach (ImapFolderInfo folderInfo in folderInfoColl)
                            {
                                if (folderInfo.Name.ToLower() == "inbox")
                                {
                                    rootFolder = folderInfo.Name;
                                }
                            }
                        }
                    }


                    if (button1.InvokeRequired)
                    {
                        button1.Invoke((MethodInvoker)delegate
                        {                        
                            toolStripStatusL1.Text = "Connected to server successfully";
                        });
                    }
                    else
                    {
                        this.toolStripStatusL1.Text = "Connected to server successfully";
                    }                   
                    // Setting the flag here, before the method returns, can already end the UI
                    // wait loop.
                    connecting_thread = true;
                }
                catch (Exception ex)
                {
                    // errormessage is set inside the Invoke delegate, so the UI thread's loop sees
                    // it right after running that delegate, while it is still pumping.
                    if (button1.InvokeRequired)
                    {
                                           
                        button1.Invoke((MethodInvoker)delegate
                        {
                            errormessage = ex.Message;
                            toolStripStatusL1.Text = "Unable to connect to server : " + ex.Message;
                        });
                    }
                    else
                    {
                        errormessage = ex.Message;
                        toolStripStatusL1.Text = "Unable to connect to server : " + ex.Message;
                    }
                    connecting_thread = false;
                }
            }
            catch (Exception ex)
            {
                if (button1.InvokeRequired)
                {
                   
                    button1.Invoke((MethodInvoker)delegate
                    {
                        errormessage = ex.Message;
                        toolStripStatusL1.Text = "Unable to connect to server : " + ex.Message;
                    });
                }
                else
                {
                    errormessage = ex.Message;
                    toolStripStatusL1.Text = "Unable to connect to server : " + ex.Message;
                }
                connecting_thread = false;
            }
            return connecting_thread;
        }

        /// <summary>
        /// Closes the form, which also disposes the IMAP client.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Starts LoadData on a BackgroundWorker, but only after a successful connect. No
        /// completion or progress handlers are attached; LoadData marshals its own UI updates and
        /// reports the result itself.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {         
            if (connecting_thread == true)
            {
                try
                {
                    BackgroundWorker bg = new BackgroundWorker();
                    bg.DoWork +=new DoWorkEventHandler(LoadData);
                    bg.RunWorkerAsync();                  
                }
                catch (Exception ex)
                {

                }
            }
            else
            {
                // Shown whenever no connect attempt on this form has succeeded yet.
                MessageBox.Show("Please Login with GMailMigration/Exchange Server Account", pd.pd_title);
                return;
            }
        }

        /// <summary>
        /// Finds the listed tree node whose FullPath equals the folder's full path and returns its
        /// check state. TreeNode.FullPath joins node texts with the tree's path separator, starting
        /// with the root text (the file path), for example "C:\m.pst\Inbox\Work". The first
        /// matching node decides. No match gives false, so the folder is not copied.
        /// </summary>
        private bool CheckFolderForSave(string fullpath)
        {
            bool rflag = false;

            foreach (TreeNode treenode in ListTreeNode)
            {
                if (treenode.FullPath == fullpath)
                {
                    if (treenode.Checked == true)
                    {
                        rflag = true;
                        break;
                    }
                    else
                    {
                        rflag = false;
                        break;
                    }
                }
            }
            return rflag;
        }

        /// <summary>
        /// Sets every descendant of node to ischecked, depth first. The result is false in every
        /// case, so the early return never fires and all descendants are visited. Each assignment
        /// also raises AfterCheck for that child, which runs this method again on the child's
        /// subtree.
        /// </summary>
        private bool SetChildNodesChecked(TreeNode node, bool ischecked)
        {
            if (node.Nodes.Count == 0) return false;

            foreach (TreeNode child in node.Nodes)
            {
                child.Checked = ischecked;
                if (SetChildNodesChecked(child, ischecked))
                    return true;
            }
            return false;
        }
               
        /// <summary>
        /// Does nothing while CurrentFolder is null. Otherwise both branches append the message
        /// through ImportMailItems, so the item type does not change the outcome. Exceptions from
        /// the append path are swallowed here, and ImportMailItems has already counted its own
        /// failures.
        /// </summary>
        private void ImportGMailMigrationServer(string itemType, MapiMessage message)
        {           
            try
            {
                if (CurrentFolder != null)
                {

                    try
                    {
                        if (itemType == "IPF.Note" || itemType == "IPM.Note")
                        {
                            ImportMailItems(message);
                        }
                        else
                        {
                          
                            ImportMailItems(message);
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                            
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes the message to a uniquely named EML file under tempPath, appends that file to the
        /// current IMAP folder, and then deletes it. A failure to save or to append adds one to
        /// failedItems. The delete runs only once the save has succeeded.
        /// </summary>
        private void ImportMailItems(MapiMessage message)
        {
            try
            {
               // The name is tempPath, then \temp, then the hex from GetFormNumber, then .eml, for
               // example "C:\Tmp\tempA1B2C3.eml".
               string emlpath = tempPath + @"\temp" + GetFormNumber() + ".eml";
                message.Save(emlpath, SaveOptions.DefaultEml);
                try
                {
                    // This appends to the CurrentFolder resolved for the folder being copied,
                    // whether or not SelectFolder in LoadData succeeded.
                    imapclientservices.AppendMessage(CurrentFolder.Name, emlpath);
                }
                catch (Exception ex)
                {
                    failedItems++;
                }
                finally
                {
                    // Runs whether or not the append succeeded, so a failed append leaves no file
                    // behind.
                    System.IO.File.Delete(emlpath);
                }
            }
            catch (Exception ex)
            {
                failedItems++;
            }      
        }
        /// <summary>
        /// Folds the 16 bytes of a new GUID into 32 bits by XOR of its four 4-byte words. The value
        /// is formatted as uppercase hex without leading zeros, one to eight characters long; for
        /// example, 0x00A1B2C3 gives "A1B2C3".
        /// </summary>
        public string GetFormNumber()
        {
            byte[] b = Guid.NewGuid().ToByteArray();
            UInt32 i = BitConverter.ToUInt32(b, 0) ^ BitConverter.ToUInt32(b, 4) ^ BitConverter.ToUInt32(b, 8) ^ BitConverter.ToUInt32(b, 12);
            string s = i.ToString("X");
            return s;
        }
        /// <summary>
        /// Makes sure each segment of folderPath exists on the server, creating missing ones from
        /// the top down, and returns the info of the last segment. With delimiter "/", "Inbox\Work"
        /// checks "Inbox", then "Inbox/Work", leaving "Inbox/Work/"; the last character is cut
        /// before the final lookup. Any exception outside the segment loop makes the method return
        /// null.
        /// </summary>
        private ImapFolderInfo CreateFolder(string folderPath, string FolderType)
        {
            try
            {
                int folderErrorCount = 0;                
                // Only the exact upper-case spelling is rewritten, because Replace compares
                // case-sensitively.
                folderPath = folderPath.Replace(@"INBOX", @"Inbox");

                ImapFolderInfo folderInfo = null;
                string folderfullpath = "";
                // Each pass walks every segment from the top. A failing segment that is still
                // allowed a restart sends control back here with folderfullpath cleared.
                while (true)
                {
                    // prefixInbox is a field. Once a creation error sets it, this call and every
                    // later call on this form nest the path under "Inbox\", once.
                    if (prefixInbox == true && !folderPath.StartsWith("Inbox\\"))
                    {
                        folderPath = "Inbox\\" + folderPath;
                    }
                    // Slashes become spaces and square brackets are dropped, so "[Archive]/Old"
                    // becomes "Archive Old" and stays a single segment.
                    folderPath = folderPath.Replace(@"/", " ");
                    folderPath = folderPath.Replace(@"[", "");
                    folderPath = folderPath.Replace(@"]", "");
                    folderfullpath = "";
                    bool restart = false;
                    try
                    {
                        foreach (string folderName in folderPath.Split(new[] { @"\", @"/" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            try
                            {
                                if (!String.IsNullOrEmpty(folderName))
                                {                                   
                                    folderfullpath = folderfullpath + folderName;
                                    if (!imapclientservices.ExistFolder(folderfullpath))
                                    {                                        
                                        imapclientservices.CreateFolder(folderfullpath);
                                    }
                                    // Delimiter is the server's hierarchy separator. It is
                                    // appended after every segment, so the built path always ends
                                    // with one extra delimiter.
                                    folderfullpath = folderfullpath + imapclientservices.Delimiter;                                   
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing segment restarts the whole walk from the first
                                // segment, now under Inbox. A path that already starts with Inbox\
                                // is retried unchanged. Counts 0 through 5 pass this test, so at
                                // most six restarts happen. After that, errors only bump the
                                // counter and the walk moves on to the next segment.
                                if (folderErrorCount <= 5)
                                {
                                    folderErrorCount++;
                                    prefixInbox = true;
                                    restart = true;
                                    break;
                                }
                                else
                                {
                                    folderErrorCount++;
                                }                                  
                            }
                        }
                        // Without a restart the walk is finished and the while loop ends.
                        if (!restart)
                        {
                            break;
                        }
                    }
                    catch
                    {
                        break;
                    }
                }
                // Drops the trailing delimiter, which assumes a one-character delimiter. If no
                // segment was added, folderfullpath is empty and Substring throws. The method then
                // returns null, which sends InitFolderPathID to its Inbox fallback.
                folderPath = folderfullpath.Substring(0, folderfullpath.Length - 1);
                // The final lookup checks existence again and creates the folder if needed before
                // fetching its info.
                if (imapclientservices.ExistFolder(folderPath))
                {
                    folderInfo = imapclientservices.GetFolderInfo(folderPath);
                }
                else
                {
                    imapclientservices.CreateFolder(folderPath);
                    folderInfo = imapclientservices.GetFolderInfo(folderPath);
                }
                return folderInfo;

            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// This resolves the IMAP folder for one source folder. If creation fails or returns null,
        /// it uses the Inbox (any case, as IMAP names it "INBOX") from the listing taken at connect
        /// time. If that listing has no such folder, the result is null.
        /// </summary>
        private ImapFolderInfo InitFolderPathID(string folderpath, string folderType)
        {
            ImapFolderInfo folderInfo = null;
            try
            {
                // CreateFolder signals failure by returning null rather than throwing, so the
                // fallback below is also needed outside the catch.
                folderInfo = CreateFolder(folderpath, folderType);
                if (folderInfo == null && folderInfoColl != null)
                {
                    foreach (ImapFolderInfo f in folderInfoColl)
                    {
                        if (string.Equals(f.Name, "Inbox", StringComparison.OrdinalIgnoreCase))
                        {
                            folderInfo = f;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (folderInfoColl != null)
                {
                    foreach (ImapFolderInfo f in folderInfoColl)
                    {
                        if (string.Equals(f.Name, "Inbox", StringComparison.OrdinalIgnoreCase))
                        {
                            folderInfo = f;
                            break;
                        }
                    }
                }
            }
            return folderInfo;
        }
        /// <summary>
        /// True only when the whole text parses as an address and the parsed Address equals the
        /// input unchanged.
        /// </summary>
        private bool IsValidEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Both bounds are exclusive and include the time of day. With a start of 10:00 on some
        /// day, a message delivered at 09:00 or at exactly 10:00 that day is outside the range.
        /// </summary>
        bool IsBetween(DateTime toTest, DateTime start, DateTime end)
        {
            return ((start < toTest) && (toTest < end));
        }
        bool prefixInbox = false;
        /// <summary>
        /// Messages of the current run that could not be read or appended.
        /// </summary>
        int failedItems = 0;

        /// <summary>
        /// Runs on a BackgroundWorker thread. For each source file it opens the storage. For each
        /// folder whose tree node is checked, it resolves the IMAP destination, then reads every
        /// message and appends the mail items. Per-message and per-folder errors are caught inside
        /// the loops. failedItems is reset at the start and feeds the final message.
        /// </summary>
        public  void LoadData(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            if (sourceFileListData == null)
            {
                return;
            }

            if (sourceFileListData != null)
            {
                failedItems = 0;
                try
                {
                    // The form is locked while copying, so the tree, login and start controls
                    // cannot change during the run.
                    if (button2.InvokeRequired)
                    {

                        button2.Invoke((MethodInvoker)delegate
                        {
                            button2.Enabled = false;
                            treeView1.Enabled = false;
                            groupBox1.Enabled = false;
                            groupBox2.Enabled = false;
                            groupBox3.Enabled = false;
                            Progresspanel6.Visible = true;
                            loadingCircle.Active = true;
                        });
                    }
                    else
                    {
                        button2.Enabled = false;                       
                        groupBox1.Enabled = false;
                        groupBox2.Enabled = false;
                        groupBox3.Enabled = false;
                        treeView1.Enabled = false;
                        Progresspanel6.Visible = true;
                        loadingCircle.Active = true;
                    }

                    foreach (sourceFileList sfl in sourceFileListData)
                    {                        
                        // These shared properties describe the file being copied. They keep the
                        // last file's values after the loop.
                        SourceOSTPath = sfl.FilePath;
                        FolderList = sfl.FolderList;
                        DestinationStoreName = sfl.FileName;
                       
                        if (FolderList != null)
                        {                         
                            // The storage is also stored in personalStorage, which the folder and
                            // message calls below use. The local reference is disposed in the
                            // finally block after this file.
                            PersonalStorage pst = (personalStorage = PersonalStorage.FromFile(SourceOSTPath));
                            try
                            {
                                foreach (clsFolderList clsFolder in FolderList)
                                {                                       
                                    // Only folders that are present and checked in the tree are
                                    // copied. A path with no matching node gives false.
                                    bool savefolder = CheckFolderForSave(clsFolder.FullPath);
                                    if (savefolder == true)
                                    {
                                        try
                                        {
                                            // The folder is looked up again by its entry id in the
                                            // freshly opened storage, and its full path there
                                            // becomes the destination, minus the top-level prefix.
                                            // For example, "Top of Personal Folders\Inbox\Work"
                                            // becomes "Inbox\Work".
                                            byte[] entryId = clsFolder.folderInfo.EntryId;
                                            FolderInfo finfo = personalStorage.GetFolderById(entryId);
                                            string FolderDestinationPath = finfo.RetrieveFullPath();
                                            FolderDestinationPath = FolderDestinationPath.Replace(@"Top of Personal Folders\", "");                                                
                                            FolderDestinationPath = FolderDestinationPath.Replace(@"Top of Personal Folders\", "");

                                            // This may be null when both creation and the Inbox
                                            // fallback fail. The folder's messages are then still
                                            // read and counted, but ImportGMailMigrationServer
                                            // skips them.
                                            CurrentFolder = InitFolderPathID(FolderDestinationPath, finfo.ContainerClass);
                                            try
                                            {
                                                // A null CurrentFolder makes this throw. The error
                                                // is ignored, and the loop still goes on to read the
                                                // folder's messages.
                                                imapclientservices.SelectFolder(CurrentFolder.Name);

                                                imapclientservices.SubscribeFolder(imapclientservices.CurrentFolder.Name);
                                            }
                                            catch (Exception ex)
                                            {
                                            }
                                            try
                                            {
                                                if (toolStripStatusL1.InvokeRequired)
                                                {

                                                    toolStripStatusL1.Invoke((MethodInvoker)delegate
                                                    {
                                                        toolStripStatusL1.Text = "Please wait.. InProgress";
                                                    });
                                                }
                                                else
                                                {
                                                    toolStripStatusL1.Text = "Please wait.. InProgress";
                                                }

                                                
                                                // Reads the whole folder's message list at once. Its
                                                // count sizes the progress bar and the status text.
                                                MessageInfoCollection messageInfoCollection = finfo.GetContents();
                                                if (toolStripStatusL1.InvokeRequired)
                                                {
                                                    toolStripStatusL1.Invoke((MethodInvoker)delegate
                                                    {
                                                        // Maximum is the count plus one, so the Value set
                                                        // for each message (1 up to count) always fits. For
                                                        // 10 messages the maximum is 11.
                                                        progressBar1.Maximum = messageInfoCollection.Count + 1;
                                                        toolStripStatusL1.Text = "Extracting Folder: ( " + finfo.RetrieveFullPath() + " )";
                                                    });
                                                }
                                                else
                                                {
                                                    progressBar1.Maximum = messageInfoCollection.Count + 1;
                                                  toolStripStatusL1.Text = "Extracting Folder: ( " + finfo.RetrieveFullPath() + " )";
                                                }

                                                // An empty folder still gets a destination resolved
                                                // and a status line, but no messages are read.
                                                if (messageInfoCollection.Count > 0)
                                                {                                                        
                                                        int i = 0;
                                                        int counter = messageInfoCollection.Count;
                                                        foreach (MessageInfo messageInfo in messageInfoCollection)
                                                        {
                                                            // For a demo or personal plan the loop stops once i
                                                            // reaches 30, so each folder yields at most 30
                                                            // messages. i counts every message extracted,
                                                            // including ones skipped by the filters below. For
                                                            // example, 10 contacts followed by mail still use 10
                                                            // of the 30.
                                                            if ((SoftwareAs == "Demo" || Plan=="Personal") && i>29)
                                                            {
                                                                break;
                                                            }
                                                            try
                                                            {
                                                                // Extraction reads the full message from the
                                                                // storage. If it throws, failedItems grows and the
                                                                // loop moves on to the next message.
                                                                var message = personalStorage.ExtractMessage(messageInfo);

                                                                bool flag_date = false;
                                                                // With filtering on, a message outside the two
                                                                // picker values is skipped; IsBetween sets the
                                                                // bounds.
                                                                if (checkBox1.Checked == true)
                                                                {
                                                                    if (IsBetween(message.DeliveryTime, dateTimePicker1.Value, dateTimePicker2.Value))
                                                                    {
                                                                        flag_date = false;
                                                                    }
                                                                    else
                                                                    {
                                                                        flag_date = true;
                                                                    }
                                                                }

                                                                // Only messages whose class, in any case, contains
                                                                // none of activity, contact, appointment, task,
                                                                // stickynote or distlist are uploaded. IPM.Note
                                                                // passes; IPM.Contact does not.
                                                                if (!(flag_date) && message.MessageClass.ToLower().Contains("activity") == false && message.MessageClass.ToLower().Contains("contact") == false && message.MessageClass.ToLower().Contains("appointment") == false && message.MessageClass.ToLower().Contains("task") == false && message.MessageClass.ToLower().Contains("stickynote") == false && message.MessageClass.ToLower().Contains("distlist") == false)
                                                                {
                                                                    ImportGMailMigrationServer(message.MessageClass, message);
                                                                }
                                                                // The counter advances after the filters, but not
                                                                // when extraction throws; in that case failedItems
                                                                // grows instead.
                                                                i = i + 1;
                                                                if (toolStripStatusL1.InvokeRequired)
                                                                {

                                                                    toolStripStatusL1.Invoke((MethodInvoker)delegate
                                                                    {
                                                                        progressBar1.Value = i;
                                                                        // A message without a subject leaves the previous
                                                                        // status text in place while the bar still advances.
                                                                        if (message.Subject != null)
                                                                        {
                                                                            toolStripStatusL1.Text = "Saving Message " + i + "/" + counter + ": ( " + message.Subject + " )";
                                                                        }
                                                                    });
                                                                }
                                                                else
                                                                {
                                                                    if (message.Subject != null)
                                                                    {
                                                                        toolStripStatusL1.Text = "Saving Message " + i + "/" + counter + ": ( " + message.Subject + " )";
                                                                    }
                                                                   
                                                                }                                                                   
                                                            }
                                                            catch { failedItems++; }
                                                        }                                                        
                                                }
                                            }
                                            catch { }
                                        }
                                        catch { }
                                    }
                                }
                            }
                            finally
                            {
                                // Releases the storage file before the next file is opened, even
                                // when a folder loop throws.
                                if (pst != null) pst.Dispose();
                            }
                        }                       
                    }
                    // The controls are re-enabled and the completion message is shown after all
                    // files. Per-folder and per-message errors are caught inside the loop, so they
                    // do not prevent this; messages that could not be saved are counted in it.
                    string result = failedItems == 0 ? "Saving process has been completed successfully"
                        : "Saving process has been completed, but " + failedItems + " message(s) could not be saved";
                    if (button2.InvokeRequired)
                    {

                        button2.Invoke((MethodInvoker)delegate
                        {
                            button2.Enabled = true;
                            treeView1.Enabled = true;
                            groupBox1.Enabled = true;
                            groupBox2.Enabled = true;
                            groupBox3.Enabled = true;
                            progressBar1.Value = 0;
                            // Only the caption changes; the button still just closes the form.
                            button5.Text = "Completed";
                            Progresspanel6.Visible = false;
                            loadingCircle.Active = false;
                            toolStripStatusL1.Text = result;
                            MessageBox.Show(result, pd.pd_title);
                        });
                    }
                    else
                    {
                        button2.Enabled = true;
                        treeView1.Enabled = true;
                        groupBox1.Enabled = true;
                        groupBox2.Enabled = true;
                        groupBox3.Enabled = true;
                        progressBar1.Value = 0;
                        button5.Text = "Completed";
                        Progresspanel6.Visible = false;
                        loadingCircle.Active = false;
                        toolStripStatusL1.Text = result;
                        MessageBox.Show(result, pd.pd_title);
                    }
                }
                catch (Exception ex)
                {
                    // A file that cannot be opened, or any other error, ends the run: the
                    // controls come back and the error is shown.
                    this.Invoke((MethodInvoker)delegate
                    {
                        button2.Enabled = true;
                        treeView1.Enabled = true;
                        groupBox1.Enabled = true;
                        groupBox2.Enabled = true;
                        groupBox3.Enabled = true;
                        Progresspanel6.Visible = false;
                        loadingCircle.Active = false;
                        toolStripStatusL1.Text = "Saving process failed : " + ex.Message;
                        MessageBox.Show("Saving process failed : " + ex.Message, pd.pd_title);
                    });
                }
            }
        }
        /// <summary>
        /// Pushes the new check state to all descendants, so unchecking a folder also excludes its
        /// subfolders from CheckFolderForSave.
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
        /// Closes the form, which disposes the IMAP client as well.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Opens the help page with the system's default handler for web addresses.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.vendor.example/support/mail-settings.html");


        }
    }
}
