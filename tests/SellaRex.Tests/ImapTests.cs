// IMAP (GMail) migration against Dovecot on 127.0.0.1 (stubs/imap, started by test.sh): sign-in,
// upload, and the rules the upload rests on. What arrived is read back with MailKit.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MimeKit;
using Xunit;

namespace SellaRex.Tests
{
    /// <summary>
    /// Each test fills the GMailMigration screen's private controls by name through Ui, invokes its
    /// handlers, and then checks the labels, the recorded message boxes or, with MailKit over an
    /// unencrypted connection, the mail the server now holds. Screen builds the main window for a
    /// PST and hands the data it loaded to the migration screen. Upload signs in and then saves, so
    /// it suits only a screen whose sign-in fields are valid.
    /// </summary>
    public class ImapTests
    {
        public ImapTests()
        {
            // xUnit builds a new instance for each test, so this resets Ui's shared state before
            // every one. A message left by an earlier test would break the exact-message asserts,
            // and a dialog handler set elsewhere would still answer this test's dialogs.
            Ui.ClearMessages();
            Ui.OnDialog = null;
        }

        /// <summary>
        /// The migration screen gets the data the main window read from the file, which is the
        /// sample PST unless file is given, so it opens nothing itself. Security defaults to None
        /// to match the unencrypted server port filled in below.
        /// </summary>
        private static GMailMigration Screen(string user, string password, string security = "None", string file = null)
        {
            Form1 main = Ui.MainWindow(file ?? Ui.SamplePst);
            GMailMigration gmail = Ui.Shown(new GMailMigration
            {
                sourceFileListData = main.sourceFileListData,
                pd = main.pd,
                SoftwareAs = main.SoftwareAs,
                tempPath = main.tempPath
            });
            Ui.Field<TextBox>(gmail, "txtDomainName").Text = "127.0.0.1";
            Ui.Field<TextBox>(gmail, "textBoxPort").Text = "10143";
            Ui.Field<TextBox>(gmail, "txtusername").Text = user;
            Ui.Field<TextBox>(gmail, "txtGMailMigrationpassword").Text = password;
            Ui.Field<ComboBox>(gmail, "cmbSecurity").SelectedItem = security;
            return gmail;
        }

        /// <summary>
        /// button1_Click signs in and button3_Click starts the save. The wait ends once a message
        /// box is recorded, with 300 as WaitFor's limit, and Single then requires exactly one
        /// message. StartsWith lets the result carry a count or an error text after the expected
        /// opening.
        /// </summary>
        private static void Upload(GMailMigration gmail, string result = "Saving process has been completed successfully")
        {
            Ui.Click(gmail, "button1_Click");
            Assert.Equal("Connected", Ui.Field<Label>(gmail, "lbl365Connect").Text);
            Ui.Click(gmail, "button3_Click");
            Ui.WaitFor(() => Ui.Message().Length > 0, 300);
            Assert.StartsWith(result, Ui.Message().Single());
        }

        /// <summary>
        /// Uses the same account over the same plain port as the screen. The caller owns the client
        /// and must dispose it, as the tests do with using.
        /// </summary>
        private static ImapClient Read(string user, string password)
        {
            ImapClient client = new ImapClient();
            client.Connect("127.0.0.1", 10143, MailKit.Security.SecureSocketOptions.None);
            client.Authenticate(user, password);
            return client;
        }

        /// <summary>
        /// The path parts are joined with the server's hierarchy separator, so ("INBOX", "Work")
        /// becomes INBOX.Work on a server whose separator is a dot. The folder is opened read-only
        /// and every message in it is fetched.
        /// </summary>
        private static MimeMessage[] Messages(ImapClient client, params string[] path)
        {
            IMailFolder folder = client.GetFolder(string.Join(client.PersonalNamespaces[0].DirectorySeparator.ToString(), path));
            folder.Open(FolderAccess.ReadOnly);
            return folder.Search(SearchQuery.All).Select(id => folder.GetMessage(id)).ToArray();
        }

        /// <summary>
        /// Only the first case can sign in. SSLImplicit expects TLS on a port that speaks plain
        /// IMAP, and the third case has the wrong password. A failure must show both the status
        /// text and exactly one message box, and a success must show no message at all.
        /// </summary>
        [Theory]
        [InlineData("None", "secret", true)]
        [InlineData("SSLImplicit", "secret", false)]
        [InlineData("None", "wrong", false)]
        public void SignInUsesServerPortAndSecurityOption(string security, string password, bool connected)
        {
            GMailMigration gmail = Screen("test@example.com", password, security);
            Ui.Click(gmail, "button1_Click");
            Assert.Equal(connected ? "Connected" : "Not Connected", Ui.Field<Label>(gmail, "lbl365Connect").Text);
            string status = Ui.Field<Label>(gmail, "toolStripStatusL1").Text;
            if (connected)
            {
                Assert.Equal("Connected to server successfully", status);
                Assert.Empty(Ui.Message());
            }
            else
            {
                Assert.StartsWith("Unable to connect to server : ", status);
                Assert.StartsWith("Unable to connect to Server. You can check Error Description: ", Ui.Message().Single());
            }
            gmail.Close();
        }

        /// <summary>
        /// Each case has one bad field while all the others are valid. An empty port is reported
        /// with the same text as an unselected security option. connecting_thread staying false
        /// shows that no sign-in was started.
        /// </summary>
        [Theory]
        [InlineData("", "secret", "None", "10143", "Enter Office 365 Email-address")]
        [InlineData("test@example.com", "", "None", "10143", "Enter Office 365 Password")]
        [InlineData("test at example", "secret", "None", "10143", "Enter a valid Office 365 Email-address.")]
        [InlineData("test@example.com", "secret", null, "10143", "Select Security Options.")]
        [InlineData("test@example.com", "secret", "None", "", "Select Security Options.")]
        public void SignInRefusesEachMissingOrInvalidField(string user, string password, string security, string port, string message)
        {
            // Screen fills in a valid security option and port, and the case's values then replace
            // them, so only the case decides these two fields.
            GMailMigration gmail = Screen(user, password);
            Ui.Field<ComboBox>(gmail, "cmbSecurity").SelectedItem = security;
            Ui.Field<TextBox>(gmail, "textBoxPort").Text = port;
            Ui.Click(gmail, "button1_Click");
            Assert.Equal(new[] { message }, Ui.Message());
            Assert.False(Ui.Field<bool>(gmail, "connecting_thread"));
            gmail.Close();
        }

        /// <summary>
        /// This test runs with the screen's default checks, so every folder of the sample is
        /// uploaded. Contacts and Calendar must still come through empty, because only mail is
        /// copied.
        /// </summary>
        [Fact]
        public void UploadCopiesTheCheckedFoldersMailAndSkipsOtherItems()
        {
            GMailMigration gmail = Screen("test@example.com", "secret");
            Upload(gmail);
            using (ImapClient client = Read("test@example.com", "secret"))
            {
                MimeMessage[] work = Messages(client, "INBOX", "Work");
                // Sorting makes the check independent of the order in which the upload stored the
                // messages.
                Assert.Equal(new[] { "Project kickoff", "Quarterly report", "Team lunch" }, work.Select(m => m.Subject).OrderBy(s => s));
                MimeMessage report = work.Single(m => m.Subject == "Quarterly report");
                // DateTimeOffset equality compares instants, so a Date header written with another
                // offset still passes if it names 09:00 UTC on that day.
                Assert.Equal(new DateTimeOffset(2020, 1, 10, 9, 0, 0, TimeSpan.Zero), report.Date);
                Assert.Equal("alice@example.com", report.From.Mailboxes.Single().Address);
                Assert.Contains("Revenue grew by 5 percent.", report.TextBody);
                // Single requires exactly one attachment part, and that part must be the notes.txt
                // file.
                MimePart notes = report.Attachments.OfType<MimePart>().Single();
                Assert.Equal("notes.txt", notes.FileName);

                Assert.Empty(Messages(client, "Contacts"));
                Assert.Empty(Messages(client, "Calendar"));
                // Demo: 30 items a folder.
                Assert.Equal(30, Messages(client, "lokay-m", "MLOKAY (Non-Privileged)", "Personal").Length);
            }
            gmail.Close();
        }

        [Fact]
        public void UploadLeavesOutUncheckedFoldersAndMailOutsideTheDates()
        {
            GMailMigration gmail = Screen("user2@example.com", "secret2");
            Ui.CheckOnlyWork(gmail);
            // checkBox1 turns the date range on. Of the three Work messages, Quarterly report lies
            // on the lower bound and another lies on the upper bound, so with both bounds left out
            // only Team lunch remains.
            Ui.Field<CheckBox>(gmail, "checkBox1").Checked = true;
            // Both ends are left out: these are the delivery times of the first and the last message.
            Ui.Field<DateTimePicker>(gmail, "dateTimePicker1").Value = new DateTime(2020, 1, 10, 9, 0, 0);
            Ui.Field<DateTimePicker>(gmail, "dateTimePicker2").Value = new DateTime(2022, 3, 1, 8, 30, 0);
            Upload(gmail);
            using (ImapClient client = Read("user2@example.com", "secret2"))
            {
                Assert.Equal(new[] { "Team lunch" }, Messages(client, "INBOX", "Work").Select(m => m.Subject));
                // Unchecked folders must not be created at all; leaving them empty is not enough.
                Assert.DoesNotContain(client.GetFolders(client.PersonalNamespaces[0]), f => f.Name == "Contacts" || f.Name == "Personal");
            }
            gmail.Close();
        }

        [Fact]
        public void UploadToAMailboxThatRefusesMailSaysHowManyMessagesWereNotSaved()
        {
            // full@example.com has a 1-byte quota (stubs/imap/users).
            GMailMigration gmail = Screen("full@example.com", "secret3");
            Ui.CheckOnlyWork(gmail);
            // All three Work messages are refused, and the save still ends with a completion
            // message that gives that count instead of reporting a failure.
            Upload(gmail, "Saving process has been completed, but 3 message(s) could not be saved");
            gmail.Close();
        }

        [Fact]
        public void UploadOfAFileThatCanNoLongerBeOpenedShowsTheErrorAndGivesTheControlsBack()
        {
            // The main window reads the copy when the screen is built, and the copy is then
            // deleted, so the save cannot open it again. Afterwards button2 and treeView1 must be
            // enabled again.
            string moved = Path.Combine(Path.GetTempPath(), "moved.pst");
            File.Copy(Ui.SamplePst, moved, true);
            GMailMigration gmail = Screen("test@example.com", "secret", file: moved);
            File.Delete(moved);
            Upload(gmail, "Saving process failed : Unable to open " + moved);
            Assert.True(Ui.Field<Button>(gmail, "button2").Enabled);
            Assert.True(Ui.Field<TreeView>(gmail, "treeView1").Enabled);
            gmail.Close();
        }

        [Fact]
        public void AFolderNameTheServerRefusesIsTriedUnderInboxOnceThenItsMailGoesToInbox()
        {
            // Dovecot refuses "Later..." at every level: its "." is the hierarchy separator.
            GMailMigration gmail = Screen("test@example.com", "secret");
            Ui.Click(gmail, "button1_Click");
            // InitFolderPathID is invoked by name with a folder name the server refuses and the
            // mail container class IPF.Note. The folder it hands back must be the server's own
            // INBOX.
            var folder = (Aspose.Email.Clients.Imap.ImapFolderInfo)Ui.Call(gmail, "InitFolderPathID", "Later...", "IPF.Note");
            Assert.Equal("INBOX", folder.Name);
            using (ImapClient client = Read("test@example.com", "secret"))
            {
                // The ordinal comparison does not match INBOX itself, so this checks that the
                // attempt under Inbox left no separate folder named Inbox behind.
                Assert.DoesNotContain(client.GetFolders(client.PersonalNamespaces[0]), f => f.Name == "Inbox");
            }
            gmail.Close();
        }
    }
}
