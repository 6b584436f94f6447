/*
 * Builds the list of Outlook data files to migrate and starts one of two migrations for them. The
 * Add button's file dialog feeds AddSourceFiles, which opens each file with Aspose's
 * PersonalStorage, walks its folder tree depth first into a sourceFileList, and appends it to
 * sourceFileListData and the list box together. Both migration buttons stop with a message while
 * the list is empty. The Office 365 path opens its form only after the LoginOffice365 dialog
 * reports a connection and a client. Both paths hand the same list, Product, SoftwareAs value and
 * temp folder to the migration form they open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;

namespace SellaRex
{
    /// <summary>
    /// The main window: the user adds PST/OST files and opens the Office 365 or the IMAP
    /// migration for them.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// One Product instance: its pd_title is the window caption and the message box caption,
        /// and the same object is passed to both migration forms.
        /// </summary>
        public Product pd { get; set; } = new Product();
        /// <summary>
        /// No licence is activated, so both migrations run as Demo.
        /// </summary>
        public string SoftwareAs { get; set; } = "Demo";
        /// <summary>
        /// Set once in the constructor to a SellaRex folder under the system temp path, for example
        /// "/tmp/" gives "/tmp/SellaRex". Both migration forms receive it.
        /// </summary>
        public string tempPath { get; set; }
        /// <summary>
        /// Passed by reference to the migration forms, so they work on these same objects. Entries
        /// are only appended here, and nothing checks for repeats: adding one path twice gives two
        /// entries.
        /// </summary>
        public List<sourceFileList> sourceFileListData { get; set; } = new List<sourceFileList>();

        public Form1()
        {
            InitializeComponent();
            this.Text = pd.pd_title;
            tempPath = Path.Combine(Path.GetTempPath(), "SellaRex");
            // CreateDirectory does nothing when the folder already exists, so a leftover folder
            // from an earlier run is reused.
            Directory.CreateDirectory(tempPath);
        }

        private void Form1_Shown(object sender, EventArgs e)
        {
            // Runs once the main window is first displayed, so the splash stays up until then.
            // Splasher.Close returns at once when no splash thread is running.
            Splasher.Close();
        }

        /// <summary>
        /// Reads the folder tree of each file and adds it to the list.
        /// </summary>
        public void AddSourceFiles(string[] files)
        {
            // Each file has its own try block, so a file that cannot be opened is reported and
            // skipped while the remaining files are still read.
            foreach (string file in files)
            {
                try
                {
                    sourceFileList sfl = new sourceFileList();
                    sfl.FilePath = file;
                    sfl.FileName = Path.GetFileNameWithoutExtension(file);
                    sfl.FolderList = new List<clsFolderList>();
                    // The storage is disposed after the folder walk. The FolderInfo objects
                    // gathered by AddFolders stay in the list.
                    using (PersonalStorage pst = PersonalStorage.FromFile(file))
                    {
                        AddFolders(sfl, pst.RootFolder);
                    }
                    // Both adds happen only after the folder walk succeeds. A failing file
                    // therefore leaves neither a data entry nor a list box line, and the two stay
                    // in the same order.
                    sourceFileListData.Add(sfl);
                    listBoxFiles.Items.Add(file);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(file + ": " + ex.Message, pd.pd_title);
                }
            }
        }

        private void AddFolders(sourceFileList sfl, FolderInfo folder)
        {
            // Recursion visits a parent before its children and only adds folders below the root,
            // so the root folder itself never enters FolderList.
            foreach (FolderInfo subFolder in folder.GetSubFolders())
            {
                clsFolderList cfl = new clsFolderList();
                // The key joins the file path and RetrieveFullPath's result with a backslash. For
                // example, "/data/a.pst" and "Inbox\Projects" give "/data/a.pst\Inbox\Projects".
                cfl.FullPath = sfl.FilePath + "\\" + subFolder.RetrieveFullPath();
                cfl.folderInfo = subFolder;
                sfl.FolderList.Add(cfl);
                AddFolders(sfl, subFolder);
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Outlook Data Files (*.pst;*.ost)|*.pst;*.ost";
                dialog.Multiselect = true;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    AddSourceFiles(dialog.FileNames);
                }
            }
        }

        private bool HasSourceFiles()
        {
            if (sourceFileListData.Count == 0)
            {
                MessageBox.Show("Please add a PST or OST file first.", pd.pd_title);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires a successful login before migrating. When the login dialog is closed without
        /// connecting, nothing further happens.
        /// </summary>
        private void buttonOffice365_Click(object sender, EventArgs e)
        {
            if (!HasSourceFiles())
            {
                return;
            }
            LoginOffice365 login = new LoginOffice365();
            login.pd_title = pd.pd_title;
            login.ShowDialog(this);
            if (login.connecting_thread && login.exchange_client != null)
            {
                // Stored on the Office365 class rather than the instance, before the form is
                // created. The field keeps the client from the latest successful login.
                Office365.exservices = login.exchange_client;
                Office365 office365 = new Office365();
                office365.sourceFileListData = sourceFileListData;
                office365.MailBoxList = login.MailBoxList;
                office365.usertype = login.usertype;
                office365.defaultusername = login.username;
                office365.exchange_client = login.exchange_client;
                office365.pd = pd;
                office365.SoftwareAs = SoftwareAs;
                office365.tempPath = tempPath;
                office365.ShowDialog(this);
            }
        }

        /// <summary>
        /// The IMAP path has no login step here, unlike Office 365. GMailMigration receives the
        /// same shared list and settings.
        /// </summary>
        private void buttonGMail_Click(object sender, EventArgs e)
        {
            if (!HasSourceFiles())
            {
                return;
            }
            GMailMigration gmail = new GMailMigration();
            gmail.sourceFileListData = sourceFileListData;
            gmail.pd = pd;
            gmail.SoftwareAs = SoftwareAs;
            gmail.tempPath = tempPath;
            gmail.ShowDialog(this);
        }

        #region "Designer"
        private System.Windows.Forms.Label labelFiles;
        private System.Windows.Forms.ListBox listBoxFiles;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonOffice365;
        private System.Windows.Forms.Button buttonGMail;

        private void InitializeComponent()
        {
            this.labelFiles = new System.Windows.Forms.Label();
            this.listBoxFiles = new System.Windows.Forms.ListBox();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonOffice365 = new System.Windows.Forms.Button();
            this.buttonGMail = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelFiles
            // 
            this.labelFiles.AutoSize = true;
            this.labelFiles.Location = new System.Drawing.Point(12, 12);
            this.labelFiles.Name = "labelFiles";
            this.labelFiles.Text = "Outlook PST / OST files to migrate:";
            // 
            // listBoxFiles
            // 
            this.listBoxFiles.HorizontalScrollbar = true;
            this.listBoxFiles.Location = new System.Drawing.Point(12, 32);
            this.listBoxFiles.Name = "listBoxFiles";
            this.listBoxFiles.Size = new System.Drawing.Size(560, 160);
            this.listBoxFiles.TabIndex = 0;
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(12, 204);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(150, 32);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = "Add PST / OST Files";
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonOffice365
            // 
            this.buttonOffice365.Location = new System.Drawing.Point(172, 204);
            this.buttonOffice365.Name = "buttonOffice365";
            this.buttonOffice365.Size = new System.Drawing.Size(200, 32);
            this.buttonOffice365.TabIndex = 2;
            this.buttonOffice365.Text = "Office 365 / Exchange Migration";
            this.buttonOffice365.Click += new System.EventHandler(this.buttonOffice365_Click);
            // 
            // buttonGMail
            // 
            this.buttonGMail.Location = new System.Drawing.Point(382, 204);
            this.buttonGMail.Name = "buttonGMail";
            this.buttonGMail.Size = new System.Drawing.Size(190, 32);
            this.buttonGMail.TabIndex = 3;
            this.buttonGMail.Text = "GMail / IMAP Migration";
            this.buttonGMail.Click += new System.EventHandler(this.buttonGMail_Click);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(584, 248);
            this.Controls.Add(this.labelFiles);
            this.Controls.Add(this.listBoxFiles);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonOffice365);
            this.Controls.Add(this.buttonGMail);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
