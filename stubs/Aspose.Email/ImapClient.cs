// Stand-in for Aspose.Email's ImapClient, ImapFolderInfo and ImapFolderInfoCollection: an IMAP client
// doing its work through MailKit's ImapClient, which connects and signs in on first use.
using System;
using System.Collections.Generic;
using MailKit;
using MailKit.Security;
using MimeKit;

namespace Aspose.Email.Clients.Imap
{
    public class ImapClient : IDisposable
    {
        private MailKit.Net.Imap.ImapClient client;

        public string Host { get; set; }

        public int Port { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public SecurityOptions SecurityOptions { get; set; }

        public ImapFolderInfo CurrentFolder { get; private set; }

        public string Delimiter
        {
            get { return Client.PersonalNamespaces[0].DirectorySeparator.ToString(); }
        }

        private MailKit.Net.Imap.ImapClient Client
        {
            get
            {
                if (client == null || !client.IsConnected || !client.IsAuthenticated)
                {
                    var c = new MailKit.Net.Imap.ImapClient();
                    try
                    {
                        SecureSocketOptions secure = SecurityOptions == SecurityOptions.None ? SecureSocketOptions.None
                            : SecurityOptions == SecurityOptions.SSLExplicit ? SecureSocketOptions.StartTls
                            : SecurityOptions == SecurityOptions.SSLImplicit ? SecureSocketOptions.SslOnConnect
                            : SecureSocketOptions.Auto;
                        c.Connect(Host, Port, secure);
                        c.Authenticate(Username, Password);
                    }
                    catch (Exception)
                    {
                        c.Dispose();
                        throw;
                    }
                    client = c;
                }
                return client;
            }
        }

        public ImapFolderInfoCollection ListFolders()
        {
            var list = new ImapFolderInfoCollection();
            foreach (IMailFolder folder in Client.GetFolders(Client.PersonalNamespaces[0]))
            {
                list.Add(new ImapFolderInfo(folder.FullName));
            }
            return list;
        }

        public bool ExistFolder(string folderName)
        {
            try
            {
                Client.GetFolder(folderName);
                return true;
            }
            catch (FolderNotFoundException)
            {
                return false;
            }
        }

        public void CreateFolder(string folderName)
        {
            int split = folderName.LastIndexOf(Delimiter, StringComparison.Ordinal);
            IMailFolder parent = split < 0 ? Client.GetFolder(Client.PersonalNamespaces[0]) : Client.GetFolder(folderName.Substring(0, split));
            parent.Create(folderName.Substring(split + 1), true);
        }

        public ImapFolderInfo GetFolderInfo(string folderName)
        {
            return new ImapFolderInfo(Client.GetFolder(folderName).FullName);
        }

        public void SelectFolder(string folderName)
        {
            IMailFolder folder = Client.GetFolder(folderName);
            folder.Open(FolderAccess.ReadWrite);
            CurrentFolder = new ImapFolderInfo(folder.FullName);
        }

        public void SubscribeFolder(string folderName)
        {
            Client.GetFolder(folderName).Subscribe();
        }

        public void Dispose()
        {
            if (client != null)
            {
                client.Dispose();
                client = null;
            }
        }

        /// <summary>
        /// Aspose.Email's AppendMessage takes a MailMessage and returns the new message's unique
        /// id. This stub instead loads an .eml file from a path and returns nothing.
        /// </summary>
        public void AppendMessage(string folderName, string emlPath)
        {
            MimeMessage message = MimeMessage.Load(emlPath);
            IMailFolder folder = Client.GetFolder(folderName);
            if (message.Date > DateTimeOffset.MinValue)
            {
                folder.Append(message, MessageFlags.None, message.Date);
            }
            else
            {
                folder.Append(message);
            }
        }
    }

    /// <summary>
    /// This stub's folder info carries only the folder's full name. Aspose.Email's ImapFolderInfo
    /// also exposes further folder properties such as Selectable.
    /// </summary>
    public class ImapFolderInfo
    {
        internal ImapFolderInfo(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class ImapFolderInfoCollection : List<ImapFolderInfo>
    {
    }
}
