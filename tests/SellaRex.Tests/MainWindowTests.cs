// The start (splash, then the main window, which reads the folders of the files added) and the
// folder trees of both migration screens.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SellaRex.Tests
{
    /// <summary>
    /// Each test builds the screens directly and drives them through Ui's by-name access to private
    /// controls and handlers. It then checks what they show. Dialogs that the main window opens are
    /// caught by the Ui.OnDialog hook.
    /// </summary>
    public class MainWindowTests
    {
        /// <summary>
        /// This runs before every test, so a handler left in Ui.OnDialog cannot answer this class's
        /// dialogs.
        /// </summary>
        public MainWindowTests()
        {
            Ui.ClearMessages();
            Ui.OnDialog = null;
        }

        [Fact]
        public void StartShowsTheSplashThenTheMainWindowWhichReadsAddedFiles()
        {
            // The splash must be open before the main window is shown, and the second wait checks
            // that showing the main window then closes the splash.
            Splasher.Show(typeof(frmSplash));
            Ui.WaitFor(() => Application.OpenForms.OfType<frmSplash>().Any());
            Form1 main = Ui.Shown(new Form1());
            Ui.WaitFor(() => !Application.OpenForms.OfType<frmSplash>().Any());
            // With no file added, the GMail button gives one message instead of opening its
            // screen.
            Ui.Click(main, "buttonGMail_Click");
            Assert.Equal(new[] { "Please add a PST or OST file first." }, Ui.Message());

            // FileName is the name without its extension, and each folder's FullPath is the file
            // path followed by the folder's tree path. Work holds the three messages that
            // ImapTests expects in INBOX/Work.
            main.AddSourceFiles(new[] { Ui.SamplePst });
            sourceFileList file = main.sourceFileListData.Single();
            Assert.Equal("sample", file.FileName);
            clsFolderList work = file.FolderList.Single(f => f.FullPath == Ui.SamplePst + "\\Top of Personal Folders\\Inbox\\Work");
            Assert.Equal(3, work.folderInfo.ContentCount);
            Assert.Equal("IPF.Note", work.folderInfo.ContainerClass);
            Assert.Contains(Ui.SamplePst, Ui.Field<ListBox>(main, "listBoxFiles").Items.Cast<string>());
            main.Close();
        }

        [Fact]
        public void CancelClosesEachScreenAndNoImportOpensWithoutSignIn()
        {
            Form1 main = Ui.Shown(Ui.MainWindow(Ui.SamplePst));
            List<Form> opened = new List<Form>();
            // Every dialog is recorded and then closed through its cancel handler:
            // buttonDisconnect_Click on LoginOffice365, and button2_Click on any other dialog.
            Ui.OnDialog = form =>
            {
                opened.Add(form);
                Ui.Click(form, form is LoginOffice365 ? "buttonDisconnect_Click" : "button2_Click");
            };
            Ui.Click(main, "buttonOffice365_Click");
            Ui.Click(main, "buttonGMail_Click");
            Ui.OnDialog = null;
            // The Office 365 button opens the sign-in dialog rather than the import screen, so
            // cancelling it reaches no import screen.
            Assert.Equal(new[] { typeof(LoginOffice365), typeof(GMailMigration) }, opened.Select(f => f.GetType()));
            Assert.All(opened, f => Assert.False(f.Visible));
            main.Close();
        }

        [Theory]
        [InlineData(typeof(Office365))]
        [InlineData(typeof(GMailMigration))]
        public void CheckingAFolderChecksEverythingBelowIt(System.Type screen)
        {
            Form form = (Form)System.Activator.CreateInstance(screen);
            // Each screen gets the main window's parsed data. Only a screen that has a MailBoxList
            // property gets a mailbox list, because GetProperty gives null otherwise and ?. then
            // skips the call.
            screen.GetProperty("sourceFileListData").SetValue(form, Ui.MainWindow(Ui.SamplePst).sourceFileListData);
            screen.GetProperty("MailBoxList")?.SetValue(form, new System.Collections.Generic.List<string> { "admin@contoso.test" });
            Ui.Shown(form);
            TreeView tree = Ui.Field<TreeView>(form, "treeView1");
            TreeNode top = Ui.AllNodes(tree.Nodes).Single(n => n.Text == "Top of Personal Folders");
            // Every node starts out checked.
            Assert.True(Ui.AllNodes(tree.Nodes).All(n => n.Checked));

            // Unchecking a node clears all of its descendants but leaves other branches, such as
            // Search Root, as they were.
            top.Checked = false;
            Assert.True(Ui.AllNodes(top.Nodes).All(n => !n.Checked));
            Assert.True(Ui.AllNodes(tree.Nodes).Single(n => n.Text == "Search Root").Checked);

            TreeNode inbox = top.Nodes.Cast<TreeNode>().Single(n => n.Text == "Inbox");
            // Checking Inbox checks its child Work again.
            inbox.Checked = true;
            Assert.True(inbox.Nodes.Cast<TreeNode>().Single(n => n.Text == "Work").Checked);
            form.Close();
        }
    }
}
