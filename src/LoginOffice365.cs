/*
 * Presents a login dialog that connects to an Exchange Web Services endpoint taken from the EwsUrl
 * app setting, using either a typed email and password or an OAuth token from a modern-auth
 * helper. Basic login runs ConnectOffice365 on a worker thread while ConnecttoExchangeServer pumps
 * UI messages and polls the shared connecting_thread, errormessage and stop_login fields. Modern
 * login runs as a background task and marshals its UI updates through Invoke. Both paths test the
 * connection by listing folders under the message root. On success they fill MailBoxList and
 * usertype, write the login type and email to a settings file, and close the form; the Load
 * handler reads that file back to prefill the fields and choose the radio button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Identity.Client;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Security;
using System.Configuration;

namespace SellaRex
{
    /// <summary>
    /// On either path, exchange_client, username, MailBoxList and usertype are all assigned before
    /// Close is called, so they hold the connected state once the dialog has closed.
    /// </summary>
    public class LoginOffice365 : Form
    {
        // Fields
        public const int WM_NCLBUTTONDOWN = 161;

        /// <summary>
        /// panel1_MouseDown sends this hit-test code together with WM_NCLBUTTONDOWN, so a left-drag
        /// on the header panel moves the window as if its title bar were dragged.
        /// </summary>
        public const int HT_CAPTION = 2;
        /// <summary>
        /// tenantID and clientID are copied into the login helper, into AccessParameters and into
        /// the MSAL application options each time modern login runs.
        /// </summary>
        private string tenantID = "YOUR_TENANT_ID";
        private string clientID = "YOUR_CLIENT_ID";
        public bool IgnoreMetafile { get; set; }
        public string SERVER { get; set; }
        /// <summary>
        /// Set to "basic" or "azure" by the radio handlers; buttonConnect_Click takes the password
        /// path only for an exact "basic", so null or any other value starts modern login.
        /// </summary>
        public string auth_type { get; set; }
        /// <summary>
        /// Becomes "User" when the directory lookup yields at most one address, otherwise
        /// "Administrator".
        /// </summary>
        public string usertype { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string exchange_version { get; set; }
        public string domain_name { get; set; }
        public string foldername { get; set; }
        /// <summary>
        /// Written by the worker thread and read by the polling loop; any non-empty text ends the
        /// wait in ConnecttoExchangeServer.
        /// </summary>
        public string errormessage { get; set; }

        public List<string> MailBoxList { get; set; }

        /// <summary>
        /// Becomes true once the folder listing succeeds; the polling loop and both UI branches
        /// read it to decide between the success and failure paths.
        /// </summary>
        public bool connecting_thread { get; set; }
        /// <summary>
        /// Set by Cancel or by a failed basic connect; either one ends the polling loop.
        /// </summary>
        private bool stop_login;
        private bool cancel_process;
        public ExchangeService exchange_client { get; set; }
        /// <summary>
        /// Holds a bare file name until LoginOffice365_Load joins it under the per-user application
        /// data folder; both connect paths write to whatever value it holds at that moment.
        /// </summary>
        string settingPath = "ralrarelsetting.ini";
        /// <summary>
        /// The default "o365" is lower case and Load compares against "O365", so when no settings
        /// file exists the form starts in modern mode.
        /// </summary>
        private string loginType = "o365";
        private string RedirectUri { get; set; } = "msalYOUR_CLIENT_ID://auth";
        public string pd_title { get; set; }

        private string[] Scopes { get; set; } = new string[] { "https://outlook.office365.com/EWS.AccessAsUser.All" };

        private string[] ewsScopesAzure = new string[] { "https://outlook.office365.com/EWS.AccessAsUser.All" };
        /// <summary>
        /// Created lazily in LoginByAzureAuthication and given the client id, tenant id and tenant
        /// type before every token request.
        /// </summary>
        public AccessParameters _access_paramiter { get; set; }

        /// <summary>
        /// Created on the first modern login only and reused by later attempts; its account type is
        /// refreshed on each run.
        /// </summary>
        public Office365LoginInterface _office365_interface { get; set; }

        /// <summary>
        /// Defaults to "source" when empty at the start of modern login.
        /// </summary>
        public string accout_type { get; set; }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonDisconnect;
        private System.Windows.Forms.TextBox txtoffice365password;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox office365username;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label prstatus;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupBoxBasic;
        private System.Windows.Forms.RadioButton radioButBasicAuth;
        private System.Windows.Forms.RadioButton radioButAzureAuth;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox checkBoxClearCache;


        public LoginOffice365()
        {
            InitializeComponent();
            try
            {
                // SecurityProtocol is process-wide, so these flags apply to every
                // ServicePointManager connection in the program, not only to this form.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                Run();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Delegate.Combine appends ValidateServerCertificate to whatever callback is already
        /// installed. When a combined delegate returns a value, the caller receives the result of
        /// the last delegate, so this check decides. Security later replaces the whole chain with
        /// an equivalent lambda.
        /// </summary>
        public void Run()
        {

            ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)Delegate.Combine(ServicePointManager.ServerCertificateValidationCallback, new RemoteCertificateValidationCallback(ValidateServerCertificate));
        }

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Accepts a certificate only when no policy errors were reported; a name mismatch, an
        /// untrusted chain or an unavailable certificate returns false and fails the TLS handshake.
        /// </summary>
        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        { //Server certificate validation code
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private void pictureBox3_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonDisconnect_Click(object sender, EventArgs e)
        {

            // Set before closing so that a running ConnecttoExchangeServer loop, which pumps
            // messages through DoEvents, sees it and returns.
            stop_login = true;
            this.Close();
        }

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
        /// Copies the credentials into the shared fields, starts ConnectOffice365 on a new thread,
        /// and then blocks the caller. Every 100 ms it calls DoEvents, so the form stays responsive
        /// and the worker's Invoke calls can run. It returns on success, on an error message or on
        /// stop_login, and it does not join the thread.
        /// </summary>
        private void ConnecttoExchangeServer(string username1, string password1)
        {
            username = username1;
            password = password1;
            // Both flags are reset before the thread starts so that a result left over from an
            // earlier attempt cannot end the new loop at once.
            connecting_thread = false;
            errormessage = "";

            Thread connectThread = new Thread(new ThreadStart(ConnectOffice365));
            connectThread.Start();

            while (connecting_thread == false)
            {

                if (!string.IsNullOrEmpty(errormessage))
                {
                    break;
                }

                if (stop_login)
                {
                    break;
                }

                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Runs on the worker thread, where InvokeRequired is true once the form has a handle, so
        /// status changes go through Invoke. Invoke waits until the UI thread processes the call,
        /// which the DoEvents loop in ConnecttoExchangeServer allows.
        /// </summary>
        private void ConnectOffice365()
        {
            try
            {
                if (this.buttonConnect.InvokeRequired)
                {
                    this.buttonConnect.Invoke((MethodInvoker)delegate ()
                    {
                        this.prstatus.Text = "Please wait... connecting server";
                        this.progressBar1.Style = ProgressBarStyle.Marquee;
                    });
                }
                else
                {
                    this.prstatus.Text = "Please wait... connecting server";
                    this.progressBar1.Style = ProgressBarStyle.Marquee;
                }
                exchange_client = null;
                // The probe's outcome is stored in the shared flag that the polling loop is
                // watching.
                connecting_thread = ConnectExchangeServer(username, password);


                if (this.buttonConnect.InvokeRequired)
                {
                    this.buttonConnect.Invoke((MethodInvoker)delegate ()
                    {
                        // The error text is shown only on failure; on success buttonConnect_Click
                        // writes the next status itself.
                        if (connecting_thread == false)
                        {
                            this.prstatus.Text = errormessage;

                        }
                        this.progressBar1.Style = ProgressBarStyle.Blocks;

                    });
                }
                else
                {
                    if (connecting_thread == false)
                    {
                        this.prstatus.Text = errormessage;

                    }
                    this.progressBar1.Style = ProgressBarStyle.Blocks;
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns true only for an exact, case-sensitive ordinal match with the one listed
        /// autodiscover address; any other redirect, including the same address in different case,
        /// is refused.
        /// </summary>
        private static bool RedirectionUrlValidationCallback(String redirectionUrl)
        {
            bool result = false;


            if (redirectionUrl.Equals("https://autodiscover-s.outlook.com/autodiscover/autodiscover.xml"))
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Builds a password-credential client and proves the login by listing folders under the
        /// message root; bad credentials or a missing URL throw and are caught here. The settings
        /// file is written afterwards, whether or not the probe succeeded, and the method returns
        /// the shared flag.
        /// </summary>
        private bool ConnectExchangeServer(string username, string password)
        {

            connecting_thread = false;
            // Installs the certificate check again before any request, because the callback is
            // process-wide and may have changed since the form was built.
            Security();
            try
            {

                exchange_client = new ExchangeService();

                exchange_client.Credentials = new WebCredentials(username, password);
                // If the EwsUrl key is absent, AppSettings returns null and the Uri constructor
                // throws; the catch below reports that like any other failure.
                exchange_client.Url = new System.Uri(ConfigurationManager.AppSettings["EwsUrl"]);
                
                // The folder list itself is discarded; the call serves only to show that the
                // endpoint accepts these credentials.
                FolderView folderView = new FolderView(int.MaxValue);
                exchange_client.FindFolders(WellKnownFolderName.MsgFolderRoot, folderView);
                connecting_thread = true;
    

                 
            }
            catch (Exception ex)
            {
                // Setting stop_login as well as errormessage makes sure the polling loop exits
                // even if the exception message is empty.
                stop_login = true;
                errormessage = ex.Message;
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            try
            {

                //LOGINTYPE
                string datalog = "";
                datalog = datalog + "LOGINTYPE:-" + "O365" + Environment.NewLine;
                datalog = datalog + "EMAIL:-" + username + Environment.NewLine;
                // Each line uses the form KEY:-value, which LoginOffice365_Load parses back; the
                // password is stored only in its DPAPI-protected, base64 form.
                datalog = datalog + "PASSWORD:-" + ProtectSetting(password) + Environment.NewLine;
                File.WriteAllText(settingPath, datalog);

            }
            catch
            {

            }
         


            return connecting_thread;
        }

        /// <summary>
        /// Encrypts with DPAPI under the CurrentUser scope, so only the same Windows user account
        /// can decrypt the result; null is treated as an empty string, and base64 keeps the bytes
        /// on a single text line.
        /// </summary>
        private static string ProtectSetting(string value)
        {
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(value ?? string.Empty), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Reverses ProtectSetting. Text that is not valid base64 or cannot be decrypted is
        /// returned unchanged; for example "abc", whose length is not a multiple of four, fails
        /// base64 decoding and comes back as "abc".
        /// </summary>
        private static string UnprotectSetting(string value)
        {
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (FormatException)
            {
                return value;
            }
            catch (CryptographicException)
            {
                return value;
            }
        }

        private void CheckMailbox(string mailbox)
        {
            bool duplicated = false;
            foreach (string s in MailBoxList)
            {
                if (s == mailbox)
                {
                    duplicated = true;
                    break;
                }
            }
            if (!duplicated)
            {
                MailBoxList.Add(mailbox);
            }
        }
        /// <summary>
        /// Always starts from a fresh list. It resolves the prefix "SMTP:" against the directory
        /// only, with contact details requested so that Contact is filled in, and keeps the mailbox
        /// address of each entry that has an alias. On an exception it records the message and
        /// returns the addresses collected so far.
        /// </summary>
        private List<string> RetrieveExchangeMailBoxList()
        {
            try
            {
                MailBoxList = new List<string>();

                PropertySet nsPropertySet = new PropertySet(BasePropertySet.FirstClassProperties);

               foreach(NameResolution resolution in exchange_client.ResolveName("SMTP:", ResolveNameSearchLocation.DirectoryOnly, true, nsPropertySet) )
                {
                    if (resolution.Contact.Alias != null)
                    {
                        string email = resolution.Mailbox.Address;
                        
                        CheckMailbox(email);

                    }

                }

            }
            catch (Exception ex)
            {
                errormessage = ex.Message;
            }
            return MailBoxList;
        }
        /// <summary>
        /// Replaces the whole callback rather than combining with it, so any delegates added
        /// earlier by Run are dropped; the check that remains is the same.
        /// </summary>
        private void Security()
        {
            ServicePointManager.ServerCertificateValidationCallback =
            (object obj, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) =>
            { return errors == SslPolicyErrors.None; };
        }

        /// <summary>
        /// The password path checks, in this order, for an empty email, an empty password and the
        /// email format, returning at the first failure. It then blocks in ConnecttoExchangeServer
        /// until that returns.
        /// </summary>
        private void buttonConnect_Click(object sender, EventArgs e)
        {

            cancel_process = false;
            stop_login = false;
            //Office365
            if (this.auth_type == "basic")
            {
                if (string.IsNullOrEmpty(office365username.Text))
                {
                    MessageBox.Show("Enter Office 365 Email-address", this.pd_title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    office365username.Focus();
                    return;
                }

                if (string.IsNullOrEmpty(txtoffice365password.Text))
                {
                    MessageBox.Show("Enter Office 365 Password", this.pd_title, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    this.txtoffice365password.Focus();
                    return;
                }

                if (IsValidEmail(office365username.Text) == false)
                {
                    MessageBox.Show("Enter a valid Office 365 Email-address.", this.pd_title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.office365username.Focus();
                    return;

                }


                ConnecttoExchangeServer(office365username.Text, txtoffice365password.Text);

                if (connecting_thread)
                {
                    this.prstatus.Text = "Please wait... Loading Mailbox List";
                    MailBoxList = RetrieveExchangeMailBoxList();
                    // With zero or one directory address the user is treated as a single mailbox
                    // and the typed email is added if it is missing. For example, an empty lookup
                    // yields a list holding just the typed address; two or more addresses mark the
                    // account as Administrator.
                    if (MailBoxList.Count <= 1)
                    {
                        this.usertype = "User";
                        CheckMailbox(office365username.Text);
                    }
                    else
                    {
                        this.usertype = "Administrator";
                    }
                    this.buttonConnect.Text = "Connected";
                    this.txtoffice365password.Enabled = false;
                    this.office365username.Enabled = false;
                    this.buttonConnect.Enabled = false;
                    this.buttonDisconnect.Enabled = true;
                    this.prstatus.Text = "Successfully Connected with Office365 or Exchange Server Account - Next Step Mapping PST file to Exchange Mailbox";

                    // Closing here makes the connected client and mailbox list available to
                    // whoever opened the dialog.
                    this.Close();
                }
                else
                {
                    // An error text containing 401 sends the user on to the modern OAuth login.
                    if (this.errormessage.Contains("401"))
                    {
                        this.LoginByAzureAuthication();
                    }

                    this.buttonConnect.Text = "Connect Server";
                    prstatus.Text = "Unable to connect to Server. " + this.errormessage;

                    if (this.errormessage.Contains("401"))
                    {
                        this.LoginByAzureAuthication();
                    }

                }
            }
            else
            {
                // Reached for "azure" and also for a null auth_type, which is the state Load
                // leaves when the modern radio button was already checked.
                this.prstatus.Text = "Please wait... Login Process started";
                this.progressBar1.Style = ProgressBarStyle.Marquee;
                this.LoginByAzureAuthication();
            }

        }
        /// <summary>
        /// Ensures the helper and parameter objects exist and then returns at once; the login
        /// itself runs in a thread-pool task. That task gets a token, builds an OAuth client, lists
        /// folders as a test, writes the settings file and then updates the form through Invoke.
        /// </summary>
        private void LoginByAzureAuthication()
        {

            if (string.IsNullOrEmpty(this.accout_type))
            {
                this.accout_type = "source";

            }

            if (this._office365_interface == null)
            {
                this._office365_interface = new Office365LoginInterface();
                this._office365_interface.accout_type = this.accout_type;
                this._office365_interface.enterprise_client_id = this.clientID;
                this._office365_interface.enterprise_tenant_id = this.tenantID;
            }

            if (this._access_paramiter == null)
            {
                this._access_paramiter = new AccessParameters();

            }


            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {

                    AuthenticationResult authResult = null;
                    try
                    {
                        this._office365_interface.accout_type = this.accout_type;
                        this._access_paramiter.ClientId = clientID;
                        this._access_paramiter.TenantId = tenantID;
                        var options = new PublicClientApplicationOptions
                        {
                            ClientId = clientID,
                            TenantId = tenantID,

                        };
                        // The "common" authority lets accounts from any tenant sign in, and this
                        // value is also recorded in the access parameters.
                        string tenant_type = "common";

                        this._access_paramiter.Tenant_type = tenant_type;

                        IPublicClientApplication pca = PublicClientApplicationBuilder
                        .CreateWithApplicationOptions(options)
                        .WithAuthority(AzureCloudInstance.AzurePublic, tenant_type, validateAuthority: true)
                            .Build();

                        // When the checkbox is ticked, a fresh token is requested; otherwise the
                        // refresh call is made, and authResult is still null at that point.
                        if (this.checkBoxClearCache.Checked)
                        {
                            authResult = await this._office365_interface.GetAccessToken(this._access_paramiter);
                        }
                        else
                        {
                            authResult = await this._office365_interface.RefreshAccessToken(authResult, this._access_paramiter);

                        }
                        await pca.GetAccountsAsync();

                    }
                    catch (MsalException ex)
                    {
                        // After an MSAL failure authResult remains null, so the block that builds
                        // the client is skipped and the failure branch below runs.
                        MessageBox.Show("Error acquiring access token: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        connecting_thread = false;
                    }

                    try
                    {
                        if (authResult != null)
                        {
                            exchange_client = new ExchangeService();
                            exchange_client.Url = new System.Uri(ConfigurationManager.AppSettings["EwsUrl"]);
                            exchange_client.Credentials = new OAuthCredentials(authResult.AccessToken);
                            // X-AnchorMailbox routes EWS requests made with OAuth to the signed-in
                            // account's mailbox.
                            exchange_client.HttpHeaders.Add("X-AnchorMailbox", authResult.Account.Username);
                            username = authResult.Account.Username;
                            FolderView folderView = new FolderView(int.MaxValue);
                            exchange_client.FindFolders(WellKnownFolderName.MsgFolderRoot, folderView);
                            connecting_thread = true;

                            //LOGINTYPE
                            string datalog = "";
                            // No password line is written for this login type, so the next Load
                            // leaves the password box empty and selects modern mode because "MFA"
                            // is not "O365".
                            datalog = datalog + "LOGINTYPE:-" + "MFA" + Environment.NewLine;
                            datalog = datalog + "EMAIL:-" + username + Environment.NewLine;
                            File.WriteAllText(settingPath, datalog);


                        }
                    }
                    catch (Exception ex)
                    {
                        this.errormessage = ex.Message;
                        MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        connecting_thread = false;
                    }

                }
                catch (MsalException ex)
                {
                    MessageBox.Show("Error acquiring access token: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    connecting_thread = false;
                }

                // The task runs on the thread pool, so once the form has a handle the UI work goes
                // through Invoke. That includes the directory lookup, which therefore runs on the
                // UI thread inside the delegate.
                if (connecting_thread)
                {
                    if (this.progressBar1.InvokeRequired)
                    {
                        this.progressBar1.Invoke((MethodInvoker)delegate ()
                        {
                            this.prstatus.Text = "Please wait... Loading Mailbox List";
                            MailBoxList = RetrieveExchangeMailBoxList();
                            if (MailBoxList.Count <= 1)
                            {
                                this.usertype = "User";
                                // For the modern path the address checked into the list is the
                                // account name returned with the token, not the text box value.
                                CheckMailbox(username);
                            }
                            else
                            {
                                this.usertype = "Administrator";
                            }
                            this.buttonConnect.Text = "Connected";
                            this.txtoffice365password.Enabled = false;
                            this.office365username.Enabled = false;
                            this.buttonConnect.Enabled = false;
                            this.buttonDisconnect.Enabled = true;
                            this.prstatus.Text = "Successfully Connected with Office365 or Exchange Server Account - Next Step Mapping PST file to Exchange Mailbox";

                            this.Close();
                        });
                    }
                    else
                    {
                        this.prstatus.Text = "Please wait... Loading Mailbox List";
                        MailBoxList = RetrieveExchangeMailBoxList();
                        if (MailBoxList.Count <= 1)
                        {
                            this.usertype = "User";
                            CheckMailbox(username);
                        }
                        else
                        {
                            this.usertype = "Administrator";
                        }
                        this.buttonConnect.Text = "Connected";
                        this.txtoffice365password.Enabled = false;
                        this.office365username.Enabled = false;
                        this.buttonConnect.Enabled = false;
                        this.buttonDisconnect.Enabled = true;
                        this.prstatus.Text = "Successfully Connected with Office365 or Exchange Server Account - Next Step Mapping PST file to Exchange Mailbox";

                        this.Close();
                    }

                }
                else
                {
                    // An MSAL failure does not set errormessage, so in that case the status shows
                    // whatever text it last held, or nothing.
                    if (this.progressBar1.InvokeRequired)
                    {
                        this.progressBar1.Invoke((MethodInvoker)delegate ()
                        {
                            prstatus.Text = this.errormessage;
                            this.progressBar1.Style = ProgressBarStyle.Blocks;
                        });
                    }
                    else
                    {
                        prstatus.Text = this.errormessage;
                        this.progressBar1.Style = ProgressBarStyle.Blocks;
                    }
                }

            });

        }



        /// <summary>
        /// Releasing the mouse capture and posting a non-client left-button-down on the caption
        /// lets Windows run its own window-move loop, so the borderless header can drag the form.
        /// </summary>
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                LoginOffice365.ReleaseCapture();
                LoginOffice365.SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        /// <summary>
        /// Splits on backslashes and skips empty segments, so doubled or trailing separators
        /// vanish. For example, "C:\Data" with "\ALRELIO\" gives "C:\Data\ALRELIO"; forward slashes
        /// are not treated as separators.
        /// </summary>
        private static string PathCombine(string sourcePath, string AppendPath)
        {
            string Outpath = sourcePath;
            string[] folders = AppendPath.Split('\\');
            foreach (string folder in folders)
            {
                if (!string.IsNullOrEmpty(folder))
                {

                    Outpath = Path.Combine(Outpath, folder);
                }
            }
            return Outpath;
        }
        /// <summary>
        /// Creates the per-user settings folder and reads the saved login type, email and password.
        /// It then selects the radio button; every failure on the way is swallowed, and the form
        /// opens with whatever state had been reached.
        /// </summary>
        private void LoginOffice365_Load(object sender, EventArgs e)
        {
            this.MailBoxList = new List<string>();
            try
            {

                string settingFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                settingFolder = PathCombine(settingFolder, "ALRELIO");
                if (!Directory.Exists(settingFolder))
                {
                    Directory.CreateDirectory(settingFolder);
                }

                settingPath = PathCombine(settingFolder, settingPath);
                if (File.Exists(settingPath))
                {

                    string[] data = File.ReadAllLines(settingPath);

                    foreach (string datas in data)
                    {
                        if (!string.IsNullOrEmpty(datas))
                        {
                            // Matching uses Contains, so a line is tested against every marker and
                            // the prefix is then stripped with Replace.
                            if (datas.Contains("LOGINTYPE"))
                            {
                                loginType = datas;

                                loginType = loginType.Replace("LOGINTYPE:-", "").Trim();

                            }
                            if (datas.Contains("EMAIL"))
                            {
                                this.office365username.Text = datas.Replace("EMAIL:-", "").Trim();
                            }

                            if (datas.Contains("PASSWORD"))
                            {
                                // Decrypts the saved value; a value that cannot be decrypted is
                                // placed in the box as stored.
                                this.txtoffice365password.Text = UnprotectSetting(datas.Replace("PASSWORD:-", "").Trim());
                            }
                        }
                    }
                }

                // The comparison is case-sensitive, so only a file written by the password path
                // selects basic mode. Setting this button raises its CheckedChanged, which sets
                // auth_type to "basic".
                if (loginType == "O365")
                {
                    this.radioButBasicAuth.Checked = true;
                    this.txtoffice365password.Visible = true;
                    this.label2.Visible = true;
                    this.checkBoxClearCache.Visible = false;
                }
                else
                {
                    // The designer already checks this button, so this assignment normally raises
                    // no CheckedChanged. auth_type then stays null, which buttonConnect_Click
                    // treats as the modern path, and no login starts until Connect is clicked.
                    this.radioButAzureAuth.Checked = true;
                    this.txtoffice365password.Visible = false;
                    this.label2.Visible = false;
                    this.checkBoxClearCache.Visible = true;
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// CheckedChanged fires both when the button is checked and when it is unchecked, so the
        /// work is guarded to the checked case only.
        /// </summary>
        private void radioButBasicAuth_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButBasicAuth.Checked)
            {
                this.auth_type = "basic";
                this.radioButBasicAuth.Checked = true;
                this.txtoffice365password.Visible = true;
                this.label2.Visible = true;
                this.checkBoxClearCache.Visible = false;
            }

        }

        /// <summary>
        /// Unlike the basic option, choosing this option starts the OAuth login at once, without
        /// waiting for Connect.
        /// </summary>
        private void radioButAzureAuth_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButAzureAuth.Checked)
            {
                this.auth_type = "azure";
                this.radioButAzureAuth.Checked = true;
                this.txtoffice365password.Visible = false;
                this.label2.Visible = false;
                this.checkBoxClearCache.Visible = true;
                this.LoginByAzureAuthication();
            }
        }

        /// <summary>
        /// Opens a help page through the shell in the default browser; any failure to launch it is
        /// swallowed.
        /// </summary>
        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://www.converter-support.example/support/how-to-fix-the-unauthorized-error-401-while-office-365-conversion.html");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Opens another help page the same way, and likewise ignores any failure to start the
        /// browser.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://www.converter-support.example/support/office-365-project-creation-settings.html");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Disposes the designer component container only on an explicit dispose, not during
        /// finalization, and then lets the base Form release its handle.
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
        /// Builds the form layout. radioButAzureAuth.Checked is set before its CheckedChanged
        /// handler is attached, so the form starts with modern mode checked but without a login
        /// having started.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginOffice365));
            this.buttonDisconnect = new System.Windows.Forms.Button();
            this.txtoffice365password = new System.Windows.Forms.TextBox();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.office365username = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.prstatus = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBoxBasic = new System.Windows.Forms.GroupBox();
            this.checkBoxClearCache = new System.Windows.Forms.CheckBox();
            this.radioButBasicAuth = new System.Windows.Forms.RadioButton();
            this.radioButAzureAuth = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel2.SuspendLayout();
            this.groupBoxBasic.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonDisconnect
            // 
            this.buttonDisconnect.BackColor = System.Drawing.Color.White;
            this.buttonDisconnect.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.buttonDisconnect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonDisconnect.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonDisconnect.ForeColor = System.Drawing.Color.Black;
            this.buttonDisconnect.Location = new System.Drawing.Point(305, 6);
            this.buttonDisconnect.Name = "buttonDisconnect";
            this.buttonDisconnect.Size = new System.Drawing.Size(85, 35);
            this.buttonDisconnect.TabIndex = 26;
            this.buttonDisconnect.Text = "Cancel";
            this.buttonDisconnect.UseVisualStyleBackColor = false;
            this.buttonDisconnect.Click += new System.EventHandler(this.buttonDisconnect_Click);
            // 
            // txtoffice365password
            // 
            this.txtoffice365password.Location = new System.Drawing.Point(176, 60);
            this.txtoffice365password.Name = "txtoffice365password";
            this.txtoffice365password.Size = new System.Drawing.Size(294, 20);
            this.txtoffice365password.TabIndex = 19;
            this.txtoffice365password.UseSystemPasswordChar = true;
            // 
            // buttonConnect
            // 
            this.buttonConnect.BackColor = System.Drawing.Color.White;
            this.buttonConnect.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.buttonConnect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonConnect.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonConnect.ForeColor = System.Drawing.Color.Black;
            this.buttonConnect.Location = new System.Drawing.Point(146, 6);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(153, 35);
            this.buttonConnect.TabIndex = 15;
            this.buttonConnect.Text = "Connect Now";
            this.buttonConnect.UseVisualStyleBackColor = false;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(35, 62);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(81, 17);
            this.label2.TabIndex = 17;
            this.label2.Text = "Password : ";
            // 
            // office365username
            // 
            this.office365username.Location = new System.Drawing.Point(176, 29);
            this.office365username.Name = "office365username";
            this.office365username.Size = new System.Drawing.Size(294, 20);
            this.office365username.TabIndex = 18;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(35, 29);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(110, 17);
            this.label6.TabIndex = 16;
            this.label6.Text = "Email Address : ";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(549, 79);
            this.panel1.TabIndex = 29;
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(145)))), ((int)(((byte)(61)))));
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(549, 79);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // prstatus
            // 
            this.prstatus.AutoSize = true;
            this.prstatus.ForeColor = System.Drawing.Color.Black;
            this.prstatus.Location = new System.Drawing.Point(12, 241);
            this.prstatus.Name = "prstatus";
            this.prstatus.Size = new System.Drawing.Size(52, 13);
            this.prstatus.TabIndex = 32;
            this.prstatus.Text = "---------------";
            this.prstatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar1.ForeColor = System.Drawing.Color.White;
            this.progressBar1.Location = new System.Drawing.Point(0, 303);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(549, 11);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar1.TabIndex = 31;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(145)))), ((int)(((byte)(61)))));
            this.panel2.Controls.Add(this.buttonDisconnect);
            this.panel2.Controls.Add(this.buttonConnect);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 314);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(549, 53);
            this.panel2.TabIndex = 33;
            // 
            // groupBoxBasic
            // 
            this.groupBoxBasic.Controls.Add(this.checkBoxClearCache);
            this.groupBoxBasic.Controls.Add(this.label6);
            this.groupBoxBasic.Controls.Add(this.office365username);
            this.groupBoxBasic.Controls.Add(this.label2);
            this.groupBoxBasic.Controls.Add(this.txtoffice365password);
            this.groupBoxBasic.Location = new System.Drawing.Point(15, 114);
            this.groupBoxBasic.Name = "groupBoxBasic";
            this.groupBoxBasic.Size = new System.Drawing.Size(503, 106);
            this.groupBoxBasic.TabIndex = 38;
            this.groupBoxBasic.TabStop = false;
            // 
            // checkBoxClearCache
            // 
            this.checkBoxClearCache.AutoSize = true;
            this.checkBoxClearCache.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxClearCache.Location = new System.Drawing.Point(290, 64);
            this.checkBoxClearCache.Name = "checkBoxClearCache";
            this.checkBoxClearCache.Size = new System.Drawing.Size(180, 17);
            this.checkBoxClearCache.TabIndex = 59;
            this.checkBoxClearCache.Text = "Remove OLD Login Cache Data";
            this.checkBoxClearCache.UseVisualStyleBackColor = false;
            // 
            // radioButBasicAuth
            // 
            this.radioButBasicAuth.AutoSize = true;
            this.radioButBasicAuth.Location = new System.Drawing.Point(317, 91);
            this.radioButBasicAuth.Name = "radioButBasicAuth";
            this.radioButBasicAuth.Size = new System.Drawing.Size(122, 17);
            this.radioButBasicAuth.TabIndex = 42;
            this.radioButBasicAuth.Text = "Basic Authentication";
            this.radioButBasicAuth.UseVisualStyleBackColor = true;
            this.radioButBasicAuth.CheckedChanged += new System.EventHandler(this.radioButBasicAuth_CheckedChanged);
            // 
            // radioButAzureAuth
            // 
            this.radioButAzureAuth.AutoSize = true;
            this.radioButAzureAuth.Checked = true;
            this.radioButAzureAuth.Location = new System.Drawing.Point(28, 91);
            this.radioButAzureAuth.Name = "radioButAzureAuth";
            this.radioButAzureAuth.Size = new System.Drawing.Size(157, 17);
            this.radioButAzureAuth.TabIndex = 43;
            this.radioButAzureAuth.TabStop = true;
            this.radioButAzureAuth.Text = "Modern Auto Authentication";
            this.radioButAzureAuth.UseVisualStyleBackColor = true;
            this.radioButAzureAuth.CheckedChanged += new System.EventHandler(this.radioButAzureAuth_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.Maroon;
            this.label5.Location = new System.Drawing.Point(13, 273);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(495, 13);
            this.label5.TabIndex = 44;
            this.label5.Text = "Notes : Please put login details in the fallowing fields to \"Accept\" for Microsoft Office 365 Authentication";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LoginOffice365
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(549, 367);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.radioButAzureAuth);
            this.Controls.Add(this.radioButBasicAuth);
            this.Controls.Add(this.groupBoxBasic);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.prstatus);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginOffice365";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Login To Office365 or Exchange Server";
            this.Load += new System.EventHandler(this.LoginOffice365_Load);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.groupBoxBasic.ResumeLayout(false);
            this.groupBoxBasic.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
