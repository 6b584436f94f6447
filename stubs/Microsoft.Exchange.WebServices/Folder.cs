// Stand-in for the EWS Managed API: folders (GetFolder, CreateFolder), folder ids and mailboxes.
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>
    /// GetFolder and CreateFolder requests are built here as XML and sent through
    /// ExchangeService.Call, and Save takes the new folder's id from the reply. Unlike the EWS
    /// Managed API, which throws when Save is called on a folder that already has an id, this stub
    /// sends another CreateFolder on every call.
    /// </summary>
    public enum WellKnownFolderName
    {
        MsgFolderRoot,
        Inbox,
        Drafts,
        SentItems,
        DeletedItems,
        JunkEmail,
        Contacts,
        Calendar,
        Tasks,
        Notes,
        Journal
    }

    public sealed class Mailbox
    {
        public Mailbox(string address)
        {
            Address = address;
        }

        public string Address { get; set; }

        public static implicit operator Mailbox(string address)
        {
            return new Mailbox(address);
        }
    }

    // Either a well-known folder (optionally in another mailbox) or the server's id of a folder.
    public sealed class FolderId
    {
        private readonly WellKnownFolderName? folderName;
        private readonly Mailbox mailbox;
        private readonly string uniqueId;
        private readonly string changeKey;

        public FolderId(WellKnownFolderName folderName)
        {
            this.folderName = folderName;
        }

        public FolderId(WellKnownFolderName folderName, Mailbox mailbox)
        {
            this.folderName = folderName;
            this.mailbox = mailbox;
        }

        internal FolderId(string uniqueId, string changeKey)
        {
            this.uniqueId = uniqueId;
            this.changeKey = changeKey;
        }

        internal XElement ToXml()
        {
            if (folderName.HasValue)
            {
                return new XElement(Ews.T + "DistinguishedFolderId", new XAttribute("Id", folderName.Value.ToString().ToLowerInvariant()),
                    mailbox == null ? null : new XElement(Ews.T + "Mailbox", new XElement(Ews.T + "EmailAddress", mailbox.Address)));
            }
            return new XElement(Ews.T + "FolderId", new XAttribute("Id", uniqueId), changeKey == null ? null : new XAttribute("ChangeKey", changeKey));
        }
    }

    public class Folder
    {
        private readonly ExchangeService service;

        public Folder(ExchangeService service)
        {
            this.service = service;
        }

        // A folder as the server returned it (t:Folder, t:ContactsFolder, t:CalendarFolder, ...).
        internal Folder(ExchangeService service, XElement xml) : this(service)
        {
            XElement id = xml.Element(Ews.T + "FolderId");
            Id = id == null ? null : new FolderId((string)id.Attribute("Id"), (string)id.Attribute("ChangeKey"));
            DisplayName = (string)xml.Element(Ews.T + "DisplayName");
            FolderClass = (string)xml.Element(Ews.T + "FolderClass");
        }

        public FolderId Id { get; private set; }
        public string DisplayName { get; set; }
        public string FolderClass { get; set; }

        public static Folder Bind(ExchangeService service, WellKnownFolderName name)
        {
            return Bind(service, new FolderId(name));
        }

        public static Folder Bind(ExchangeService service, FolderId id)
        {
            XElement message = service.Call(new XElement(Ews.M + "GetFolder", Shape(), new XElement(Ews.M + "FolderIds", id.ToXml())), null);
            return new Folder(service, message.Element(Ews.M + "Folders").Elements().First());
        }

        public void Save(FolderId parentFolderId)
        {
            XElement message = service.Call(new XElement(Ews.M + "CreateFolder",
                new XElement(Ews.M + "ParentFolderId", parentFolderId.ToXml()),
                new XElement(Ews.M + "Folders", new XElement(Ews.T + "Folder", Ews.El("FolderClass", FolderClass), Ews.El("DisplayName", DisplayName)))), null);
            Id = new Folder(service, message.Element(Ews.M + "Folders").Elements().First()).Id;
        }

        internal static XElement Shape()
        {
            return new XElement(Ews.M + "FolderShape", new XElement(Ews.T + "BaseShape", "AllProperties"));
        }
    }
}
