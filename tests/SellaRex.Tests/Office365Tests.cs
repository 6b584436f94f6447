// Office 365: sign-in (basic against the EWS stand-in, modern through MSAL), mapping files to
// mailboxes, the import and the rules it rests on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using EwsServer;
using Microsoft.Exchange.WebServices.Data;
using Xunit;

namespace SellaRex.Tests
{
    public class Office365Tests
    {
        private static readonly string SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ALRELIO", "ralrarelsetting.ini");

        /// <summary>
        /// xUnit builds a new instance for each test, so this constructor resets the shared message
        /// log and dialog handler first. Reading Ui.Ews also starts the EWS server on first use, so
        /// every test has it listening.
        /// </summary>
        public Office365Tests()
        {
            Ui.ClearMessages();
            Ui.OnDialog = null;
            Assert.NotNull(Ui.Ews);
        }

        /// <summary>
        /// Selects basic authentication and types the credentials into the sign-in screen's private
        /// controls, which are found by field name through reflection.
        /// </summary>
        private static void FillBasicSignIn(LoginOffice365 login, string user, string password)
        {
            Ui.Field<RadioButton>(login, "radioButBasicAuth").Checked = true;
            Ui.Field<TextBox>(login, "office365username").Text = user;
            Ui.Field<TextBox>(login, "txtoffice365password").Text = password;
        }

        private static LoginOffice365 SignIn(string user, string password)
        {
            // The screen is shown and the connect handler is invoked directly, so validation
            // messages and server refusals end up in Ui.Messages rather than being thrown. The
            // screen is returned so callers can inspect the client, mailbox list and status it
            // ends with.
            LoginOffice365 login = Ui.Shown(new LoginOffice365 { pd_title = "SellaRex" });
            FillBasicSignIn(login, user, password);
            Ui.Click(login, "buttonConnect_Click");
            return login;
        }

        /// <summary>The import screen for one file, after an administrator's sign-in, with only Inbox\Work checked.</summary>
        private static Office365 ImportScreen(string file)
        {
            // The administrator signs in so that MailBoxList holds every mailbox. The import
            // screen then takes the client, mailbox list and user name from this sign-in, and the
            // file list, product and paths from the main window, so both must exist before it is
            // built.
            LoginOffice365 login = SignIn("admin@contoso.test", "Admin365");
            Form1 main = Ui.MainWindow(file);
            Office365 office365 = Ui.Shown(new Office365
            {
                sourceFileListData = main.sourceFileListData,
                MailBoxList = login.MailBoxList,
                defaultusername = login.username,
                exchange_client = login.exchange_client,
                pd = main.pd,
                SoftwareAs = main.SoftwareAs,
                tempPath = main.tempPath
            });
            // Narrows the import to a single folder of the sample file, which keeps each import
            // test small.
            Ui.CheckOnlyWork(office365);
            return office365;
        }

        private static string Import(Office365 office365)
        {
            // After the click the test pumps until a message box appears. Single then requires
            // exactly one message at that moment, so an extra box shown before the wait returns
            // fails the test.
            Ui.Click(office365, "button3_Click");
            Ui.WaitFor(() => Ui.Message().Length > 0);
            return Ui.Message().Single();
        }

        private static string Value(StoredItem item, string name)
        {
            // Matches on local name only, so the namespace of the stored XML does not matter;
            // First throws if no such element exists.
            return item.Xml.Descendants().First(e => e.Name.LocalName == name).Value;
        }

        private static string Entry(StoredItem item, string list, string key)
        {
            // Keyed entries such as an email address or phone number sit as children of a list
            // element. The first list element with the given name is found, then its child whose
            // Key attribute equals key.
            return item.Xml.Descendants().First(e => e.Name.LocalName == list).Elements().First(e => (string)e.Attribute("Key") == key).Value;
        }

        private static StoredFolder Folder(string mailbox, string path)
        {
            // Single fails if the mailbox has no folder at that backslash-separated path or has
            // more than one.
            return Ui.Ews.Folders(mailbox).Single(f => f.Path == path);
        }

        [Fact]
        public void BasicSignInListsTheMailboxesAndKeepsTheSettings()
        {
            // Starting without the file means the checks below see only what this sign-in wrote,
            // and the reopened screen can take its values from nothing else.
            File.Delete(SettingsFile);
            LoginOffice365 login = SignIn("admin@contoso.test", "Admin365");
            Assert.True(login.connecting_thread);
            // All three accounts configured in Ui.Ews are listed; sorting makes the check
            // independent of the order the server returns them in.
            Assert.Equal(new[] { "admin@contoso.test", "pstextractortest@contoso.test", "sample@contoso.test" }, login.MailBoxList.OrderBy(m => m));
            Assert.Equal("Administrator", login.usertype);

            string settings = File.ReadAllText(SettingsFile);
            Assert.Contains("LOGINTYPE:-O365", settings);
            Assert.Contains("EMAIL:-admin@contoso.test", settings);
            // The password must not appear as plain text in the file, yet the next screen restores
            // it, so it is kept in some other form.
            Assert.DoesNotContain("Admin365", settings);

            // A screen built with no values set must refill the user name, password and basic-auth
            // choice from the settings written above.
            LoginOffice365 again = Ui.Shown(new LoginOffice365());
            Assert.Equal("admin@contoso.test", Ui.Field<TextBox>(again, "office365username").Text);
            Assert.Equal("Admin365", Ui.Field<TextBox>(again, "txtoffice365password").Text);
            Assert.True(Ui.Field<RadioButton>(again, "radioButBasicAuth").Checked);
            again.Close();
        }

        [Theory]
        [InlineData("", "Admin365", "Enter Office 365 Email-address")]
        [InlineData("admin@contoso.test", "", "Enter Office 365 Password")]
        [InlineData("admin at contoso", "Admin365", "Enter a valid Office 365 Email-address.")]
        public void SignInRefusesMissingOrInvalidInput(string user, string password, string message)
        {
            // Each row leaves one input empty or malformed; exactly that one message must appear
            // and no Exchange client may be created.
            LoginOffice365 login = SignIn(user, password);
            Assert.Equal(new[] { message }, Ui.Message());
            Assert.Null(login.exchange_client);
            login.Close();
        }

        [Fact]
        public void SignInWithAWrongPasswordShowsTheServersRefusal()
        {
            LoginOffice365 login = SignIn("admin@contoso.test", "wrong");
            // The refusal comes in a message box, so the test pumps until it appears instead of
            // reading it right after the click.
            Ui.WaitFor(() => Ui.Message().Length > 0);
            Assert.Contains("401", Ui.Message()[0]);
            Assert.False(login.connecting_thread);
            Assert.Contains("401", Ui.Field<Label>(login, "prstatus").Text);
            // A 401 falls back to modern sign-in, which MSAL refuses here (placeholder client id);
            // buttonConnect_Click starts it from two places, so two refusals come.
            Ui.WaitFor(() => Ui.Message().Count(m => m.StartsWith("Error acquiring access token: ")) == 2, 60);
            login.Close();
        }

        [Fact]
        public void ModernSignInEndsInMsalsRefusalOfThePlaceholderClientId()
        {
            LoginOffice365 login = Ui.Shown(new LoginOffice365());
            // Checking basic first means the next line really changes the Azure button's state,
            // even if saved settings had selected Azure. The test expects that change alone to
            // start modern sign-in, since no connect handler is called.
            Ui.Field<RadioButton>(login, "radioButBasicAuth").Checked = true;
            Ui.Field<RadioButton>(login, "radioButAzureAuth").Checked = true;
            // Waits up to 60 seconds for MSAL's answer, instead of the default 120.
            Ui.WaitFor(() => Ui.Message().Length > 0, 60);
            Assert.StartsWith("Error acquiring access token: ", Ui.Message()[0]);
            Assert.False(login.connecting_thread);
            Assert.Null(login.exchange_client);
            login.Close();
        }

        [Fact]
        public void FilesMapToTheMailboxOfTheirNameAndTheMappingDialogChangesIt()
        {
            // The list holds sample.pst first and the OST second, in the order they were added.
            List<sourceFileList> files = Ui.MainWindow(Ui.SamplePst, Ui.Ost).sourceFileListData;
            // No Exchange client is given, only a mailbox list and a default user, so only the
            // mapping is exercised.
            Office365 office365 = Ui.Shown(new Office365
            {
                sourceFileListData = files,
                MailBoxList = new List<string> { "admin@contoso.test", "sample@contoso.test" },
                defaultusername = "admin@contoso.test",
                pd = new Product()
            });
            // The sample file gets the sample mailbox. The OST's name matches no mailbox in this
            // list, so it gets the default user name.
            Assert.Equal(new[] { "sample@contoso.test", "admin@contoso.test" }, files.Select(f => f.Mailbox));
            Assert.All(files, f => Assert.Equal("Pending", f.Status));

            // The row click opens the mapping dialog modally. The watcher posts this handler to
            // the dialog; it checks the file label, picks the sample mailbox and confirms.
            Ui.OnDialog = form =>
            {
                Mapping mapping = (Mapping)form;
                Assert.Equal(Ui.Ost, Ui.Field<Label>(mapping, "labelFile").Text);
                Ui.Field<ComboBox>(mapping, "comboBoxMailbox").SelectedItem = "sample@contoso.test";
                Ui.Click(mapping, "buttonOK_Click");
            };
            BrightIdeasSoftware.FastObjectListView list = Ui.Field<BrightIdeasSoftware.FastObjectListView>(office365, "objectListView1");
            // Selects the OST's row, so the click maps that file.
            list.Items[1].Selected = true;
            Ui.Click(office365, "objectListView1_Click");
            // The new mailbox must appear both on the file entry and in the list's second column.
            Assert.Equal("sample@contoso.test", files[1].Mailbox);
            Assert.Equal("sample@contoso.test", list.SelectedItem.SubItems[1].Text);
            office365.Close();
        }

        [Fact]
        public void ImportFromTheMainWindowSavesEachKindOfItemInTheMappedMailbox()
        {
            Form1 main = Ui.Shown(Ui.MainWindow(Ui.SamplePst));
            // The Office 365 button opens the sign-in screen and then the import screen as modal
            // dialogs, and this handler answers each one in turn.
            Ui.OnDialog = form =>
            {
                if (form is LoginOffice365 login)
                {
                    FillBasicSignIn(login, "admin@contoso.test", "Admin365");
                    Ui.Click(login, "buttonConnect_Click");
                }
                else if (form is Office365 office365)
                {
                    // The wait allows 300 seconds for the whole file. Closing the screen ends its
                    // modal loop, so the main window's handler can return.
                    Ui.Click(office365, "button3_Click");
                    Ui.WaitFor(() => Ui.Message().Contains("Saving process has been completed successfully"), 300);
                    office365.Close();
                }
            };
            Ui.Click(main, "buttonOffice365_Click");
            // No folders were narrowed here, so the whole file was imported; each block below
            // checks one kind of item in the mailbox the file was mapped to.
            Assert.Equal("Completed", main.sourceFileListData[0].Status);

            StoredFolder work = Folder("sample@contoso.test", "Inbox\\Work");
            Assert.Equal("IPF.Note", work.FolderClass);
            Assert.Equal(new[] { "Project kickoff", "Quarterly report", "Team lunch" }, work.Items.Select(i => i.Subject).OrderBy(s => s));
            StoredItem report = work.Items.Single(i => i.Subject == "Quarterly report");
            Assert.Equal("IPM.Note", report.ItemClass);
            // The report's time comes from the extended property whose first child has a
            // PropertyTag that, parsed as hex, equals 0x0E06. Its last child holds the value,
            // which is compared as UTC.
            Assert.Equal(new DateTime(2020, 1, 10, 9, 0, 0), DateTime.Parse(report.Xml.Descendants().First(e => e.Name.LocalName == "ExtendedProperty"
                && Convert.ToInt32((string)e.Elements().First().Attribute("PropertyTag"), 16) == 0x0E06).Elements().Last().Value, null, System.Globalization.DateTimeStyles.AdjustToUniversal));
            // MimeContent is stored as Base64; decoding it shows that the attachment's file name
            // was carried over.
            string mime = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(Value(report, "MimeContent")));
            Assert.Contains("notes.txt", mime);

            StoredItem alice = Folder("sample@contoso.test", "Contacts").Items.Single(i => Value(i, "GivenName") == "Alice");
            Assert.Equal("Example Ltd", Value(alice, "CompanyName"));
            Assert.Equal("alice@example.com", Entry(alice, "EmailAddresses", "EmailAddress1"));
            Assert.Equal("+1 555 0102", Entry(alice, "PhoneNumbers", "MobilePhone"));
            Assert.Equal("+1 555 0103", Entry(alice, "PhoneNumbers", "BusinessFax"));
            // Exactly two contacts must exist, so none were duplicated or lost.
            Assert.Equal(2, Folder("sample@contoso.test", "Contacts").Items.Count);

            StoredItem meeting = Folder("sample@contoso.test", "Calendar").Items.Single(i => i.Subject == "Project review meeting");
            Assert.Equal("Conference Room A", Value(meeting, "Location"));
            // Start is compared as UTC, so the machine's time zone does not affect the check.
            Assert.Equal(new DateTime(2024, 5, 10, 14, 0, 0), DateTime.Parse(Value(meeting, "Start"), null, System.Globalization.DateTimeStyles.AdjustToUniversal));
            Assert.Equal("agenda.txt", Value(meeting, "Name"));

            Assert.Equal(new[] { "Prepare presentation", "Renew passport" }, Folder("sample@contoso.test", "Tasks").Items.Select(i => i.Subject).OrderBy(s => s));
            // Every task keeps the task item class.
            Assert.All(Folder("sample@contoso.test", "Tasks").Items, i => Assert.Equal("IPM.Task", i.ItemClass));
            StoredItem note = Folder("sample@contoso.test", "Notes").Items.Single(i => i.Subject == "Shopping list");
            Assert.Equal("IPM.StickyNote", note.ItemClass);
            Assert.Contains("Milk, eggs, bread", Value(note, "Body"));

            // Demo: 30 items a folder.
            Assert.Equal(30, Folder("sample@contoso.test", "lokay-m\\MLOKAY (Non-Privileged)\\Personal").Items.Count);
            // Expects 14 items here, below that cap of 30.
            Assert.Equal(14, Folder("sample@contoso.test", "lokay-m\\MLOKAY (Non-Privileged)\\TW-Commercial Group").Items.Count);
            main.Close();
        }

        [Fact]
        public void ImportOfAFileThatCanNoLongerBeOpenedShowsTheErrorAndGivesTheControlsBack()
        {
            // The copy is named after the sample mailbox, so mapping gives it that mailbox.
            string moved = Path.Combine(Path.GetTempPath(), "sample@contoso.test.pst");
            File.Copy(Ui.SamplePst, moved, true);
            Office365 office365 = ImportScreen(moved);
            // Deleting the file after the screen is built leaves it in the list while making it
            // impossible to open during the import.
            File.Delete(moved);
            Assert.StartsWith("Saving process failed : Unable to open " + moved, Import(office365));
            // After the failure the import button and folder tree must be enabled again.
            Assert.True(Ui.Field<Button>(office365, "buttonImport").Enabled);
            Assert.True(Ui.Field<TreeView>(office365, "treeView1").Enabled);
            office365.Close();
        }

        [Fact]
        public void ImportIntoAMailboxTheServerRefusesMarksTheFileAndSaysHowManyItemsWereNotSaved()
        {
            Office365 office365 = ImportScreen(Ui.SamplePst);
            // Set after mapping has run, this mailbox is not one of the server's accounts, so
            // every save into it is refused.
            office365.sourceFileListData[0].Mailbox = "gone@contoso.test";
            // Only Work is checked, and Work holds three items (see the main-window import test),
            // so all three are counted as not saved.
            Assert.Equal("Saving process has been completed, but 3 item(s) could not be saved", Import(office365));
            Assert.Equal("Completed with errors", office365.sourceFileListData[0].Status);
            office365.Close();
        }

        [Theory]
        [InlineData("Inbox\\Old Contacts", "IPF.Note", true, "Inbox\\Old Contacts")]
        [InlineData("Projects\\Task list", "IPF.Task", true, "Tasks")]
        [InlineData("Meetings\\Calendar 2024", "IPF.Appointment", true, "Calendar")]
        [InlineData("Archive\\2024\\Q1", "", true, "Archive\\2024\\Q1")]
        [InlineData("Root - Mailbox\\IPM_SUBTREE\\Inbox\\Rooted", "", true, "Inbox\\Rooted")]
        [InlineData("Root - Mailbox\\IPM_SUBTREE\\Inbox\\Kept", "", false, "Root - Mailbox\\IPM_SUBTREE\\Inbox\\Kept")]
        public void CreateFolderFindsOrCreatesTheDestinationByPath(string path, string type, bool migrateToRoot, string stored)
        {
            LoginOffice365 login = SignIn("admin@contoso.test", "Admin365");
            // Only the client comes from the sign-in. The private mailbox and flag are set by
            // reflection before the private method is called.
            Office365 office365 = new Office365 { exchange_client = login.exchange_client };
            Ui.SetField(office365, "currentmailbox", "admin@contoso.test");
            Ui.SetField(office365, "migrate_to_root", migrateToRoot);
            var folder = (Microsoft.Exchange.WebServices.Data.Folder)Ui.Call(office365, "CreateFolder", path, type);
            Assert.Equal(stored.Split('\\').Last(), folder.DisplayName);
            // All rows share one server, so Single checks that the folder exists exactly once and
            // was not created a second time.
            Assert.Single(Ui.Ews.Folders("admin@contoso.test"), f => f.Path == stored);
        }
    }
}
