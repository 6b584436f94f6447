// The start (splash, then the main window, which reads the folders of the files added) and the
// folder trees of both migration screens.
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SellaRex.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void StartShowsTheSplashThenTheMainWindowWhichReadsAddedFiles()
        {
            Splasher.Show(typeof(frmSplash));
            Ui.WaitFor(() => Application.OpenForms.OfType<frmSplash>().Any());
            Form1 main = Ui.Shown(new Form1());
            Ui.WaitFor(() => !Application.OpenForms.OfType<frmSplash>().Any());

            main.AddSourceFiles(new[] { Ui.SamplePst });
            sourceFileList file = main.sourceFileListData.Single();
            Assert.Equal("sample", file.FileName);
            clsFolderList work = file.FolderList.Single(f => f.FullPath == Ui.SamplePst + "\\Top of Personal Folders\\Inbox\\Work");
            Assert.Equal(3, work.folderInfo.ContentCount);
            Assert.Equal("IPF.Note", work.folderInfo.ContainerClass);
            Assert.Contains(Ui.SamplePst, Ui.Field<ListBox>(main, "listBoxFiles").Items.Cast<string>());
            main.Close();
        }

        [Theory]
        [InlineData(typeof(Office365))]
        [InlineData(typeof(GMailMigration))]
        public void CheckingAFolderChecksEverythingBelowIt(System.Type screen)
        {
            Form form = (Form)System.Activator.CreateInstance(screen);
            screen.GetProperty("sourceFileListData").SetValue(form, Ui.MainWindow(Ui.SamplePst).sourceFileListData);
            screen.GetProperty("MailBoxList")?.SetValue(form, new System.Collections.Generic.List<string> { "admin@contoso.test" });
            Ui.Shown(form);
            TreeView tree = Ui.Field<TreeView>(form, "treeView1");
            TreeNode top = Ui.AllNodes(tree.Nodes).Single(n => n.Text == "Top of Personal Folders");
            Assert.True(Ui.AllNodes(tree.Nodes).All(n => n.Checked));

            top.Checked = false;
            Assert.True(Ui.AllNodes(top.Nodes).All(n => !n.Checked));
            Assert.True(Ui.AllNodes(tree.Nodes).Single(n => n.Text == "Search Root").Checked);

            TreeNode inbox = top.Nodes.Cast<TreeNode>().Single(n => n.Text == "Inbox");
            inbox.Checked = true;
            Assert.True(inbox.Nodes.Cast<TreeNode>().Single(n => n.Text == "Work").Checked);
            form.Close();
        }
    }
}
