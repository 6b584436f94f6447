// Office 365 (EWS) stand-in for tests: an HttpListener on http://127.0.0.1:PORT/EWS/Exchange.asmx that
// answers the EWS SOAP operations FindFolder, GetFolder, CreateFolder, CreateItem and ResolveNames for
// in-memory mailboxes, checks Basic credentials, and prints one line for each folder and item saved.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using MimeKit;

namespace EwsServer
{
    public class StoredItem
    {
        public string ItemClass { get; internal set; }
        // The subject (for mail sent as MIME, the MIME Subject header), else the display name.
        public string Subject { get; internal set; }
        // The item element as received in CreateItem.
        public XElement Xml { get; internal set; }
    }

    public class StoredFolder
    {
        // Display names from below msgfolderroot joined with "\" ("" for msgfolderroot itself).
        public string Path { get; internal set; }
        public string FolderClass { get; internal set; }
        public IList<StoredItem> Items { get; } = new List<StoredItem>();

        internal string Id = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
        internal string DistinguishedId;
        internal string DisplayName;
        internal string Mailbox;
        internal StoredFolder Parent;
        internal List<StoredFolder> Children = new List<StoredFolder>();
    }

    public class EwsStandIn
    {
        private static readonly XNamespace S = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace M = "http://schemas.microsoft.com/exchange/services/2006/messages";
        private static readonly XNamespace T = "http://schemas.microsoft.com/exchange/services/2006/types";
        /// <summary>
        /// One fixed change key is used for every folder and item. Exchange issues a new change key
        /// each time an item or folder changes, so a key here never goes stale.
        /// </summary>
        private const string ChangeKey = "AQAAABYAAAA=";

        private readonly Dictionary<string, string> accounts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<StoredFolder>> mailboxes = new Dictionary<string, List<StoredFolder>>(StringComparer.OrdinalIgnoreCase);
        private readonly object sync = new object();
        private HttpListener listener;

        public EwsStandIn(IDictionary<string, string> accounts)
        {
            string[,] wellKnown =
            {
                { "inbox", "Inbox", "IPF.Note" }, { "drafts", "Drafts", "IPF.Note" }, { "sentitems", "Sent Items", "IPF.Note" },
                { "deleteditems", "Deleted Items", "IPF.Note" }, { "junkemail", "Junk Email", "IPF.Note" }, { "contacts", "Contacts", "IPF.Contact" },
                { "calendar", "Calendar", "IPF.Appointment" }, { "tasks", "Tasks", "IPF.Task" }, { "notes", "Notes", "IPF.StickyNote" },
                { "journal", "Journal", "IPF.Journal" }
            };
            foreach (KeyValuePair<string, string> account in accounts)
            {
                this.accounts[account.Key] = account.Value;
                StoredFolder root = new StoredFolder { Path = "", DistinguishedId = "msgfolderroot", DisplayName = "Top of Information Store", Mailbox = account.Key };
                List<StoredFolder> list = new List<StoredFolder> { root };
                for (int i = 0; i < wellKnown.GetLength(0); i++)
                {
                    StoredFolder folder = new StoredFolder { Path = wellKnown[i, 1], DistinguishedId = wellKnown[i, 0], DisplayName = wellKnown[i, 1], FolderClass = wellKnown[i, 2], Mailbox = account.Key, Parent = root };
                    root.Children.Add(folder);
                    list.Add(folder);
                }
                mailboxes[account.Key] = list;
            }
        }

        public void Start(int port)
        {
            listener = new HttpListener();
            // Plain HTTP on the loopback address, whereas Exchange Online serves EWS only over
            // HTTPS.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        // Every folder of the mailbox, msgfolderroot (Path "") first.
        public IList<StoredFolder> Folders(string mailbox)
        {
            lock (sync)
            {
                return mailboxes[mailbox].ToList();
            }
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    try
                    {
                        Send(context, 500, Envelope(new XElement(S + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", ex.Message))).ToString());
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            if (context.Request.HttpMethod != "POST" || !string.Equals(context.Request.Url.AbsolutePath, "/EWS/Exchange.asmx", StringComparison.OrdinalIgnoreCase))
            {
                Send(context, 404, "Not found: " + context.Request.Url.AbsolutePath);
                return;
            }
            string user = SignedIn(context.Request.Headers["Authorization"]);
            if (user == null)
            {
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"EwsServer\"");
                Send(context, 401, "401 Unauthorized: the user name or password is incorrect.");
                return;
            }
            XElement operation = XDocument.Load(context.Request.InputStream).Root.Element(S + "Body").Elements().First();
            XElement answer;
            lock (sync)
            {
                answer = Answer(user, operation);
            }
            Send(context, 200, Envelope(answer).ToString(SaveOptions.DisableFormatting));
        }

        // The mailbox address of a valid Basic Authorization header, else null (Bearer included).
        private string SignedIn(string header)
        {
            // Only Basic credentials that match the accounts dictionary are accepted. OAuth Bearer
            // tokens, which Exchange Online uses, always get 401 here.
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string pair;
            try
            {
                pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }
            int colon = pair.IndexOf(':');
            string user = colon < 0 ? null : accounts.Keys.FirstOrDefault(a => string.Equals(a, pair.Substring(0, colon), StringComparison.OrdinalIgnoreCase));
            return user != null && accounts[user] == pair.Substring(colon + 1) ? user : null;
        }

        private XElement Answer(string user, XElement operation)
        {
            string name = operation.Name.LocalName;
            List<XElement> messages = new List<XElement>();
            switch (name)
            {
                case "FindFolder":
                    // Always lists direct children only and pages from the start. The Traversal
                    // attribute, the view's BasePoint and the FolderShape are ignored, so Deep
                    // traversal or BasePoint End do not behave as in EWS, and every folder carries
                    // the same fixed properties.
                    XElement view = operation.Element(M + "IndexedPageFolderView");
                    int offset = (int?)view?.Attribute("Offset") ?? 0;
                    int max = (int?)view?.Attribute("MaxEntriesReturned") ?? int.MaxValue;
                    foreach (XElement id in operation.Element(M + "ParentFolderIds").Elements())
                    {
                        messages.Add(Try(name, () =>
                        {
                            List<StoredFolder> children = Resolve(user, id).Children;
                            List<StoredFolder> page = children.Skip(offset).Take(max).ToList();
                            return Success(name, new XElement(M + "RootFolder", new XAttribute("TotalItemsInView", children.Count),
                                new XAttribute("IncludesLastItemInRange", offset + page.Count >= children.Count ? "true" : "false"),
                                new XElement(T + "Folders", page.Select(FolderXml))));
                        }));
                    }
                    break;
                case "GetFolder":
                    foreach (XElement id in operation.Element(M + "FolderIds").Elements())
                    {
                        messages.Add(Try(name, () => Success(name, new XElement(M + "Folders", FolderXml(Resolve(user, id))))));
                    }
                    break;
                case "CreateFolder":
                    foreach (XElement folder in operation.Element(M + "Folders").Elements())
                    {
                        messages.Add(Try(name, () => Success(name, new XElement(M + "Folders", FolderXml(CreateFolder(Resolve(user, operation.Element(M + "ParentFolderId").Elements().First()), folder))))));
                    }
                    break;
                case "CreateItem":
                    foreach (XElement item in operation.Element(M + "Items").Elements())
                    {
                        messages.Add(Try(name, () =>
                        {
                            // Items are stored whatever the disposition, SendOnly and
                            // SendAndSaveCopy included, and nothing is sent; in EWS, SendOnly
                            // saves no copy.
                            if (item.Name.LocalName == "Message" && operation.Attribute("MessageDisposition") == null)
                            {
                                throw new EwsError("ErrorMessageDispositionRequired", "MessageDisposition attribute is required.");
                            }
                            // SavedItemFolderId is required here; without it the request ends in a
                            // SOAP fault. EWS instead puts items into their default folder, such
                            // as Drafts or Calendar, when it is left out.
                            StoreItem(Resolve(user, operation.Element(M + "SavedItemFolderId").Elements().First()), item);
                            return Success(name, new XElement(M + "Items", new XElement(item.Name,
                                new XElement(T + "ItemId", new XAttribute("Id", Convert.ToBase64String(Guid.NewGuid().ToByteArray())), new XAttribute("ChangeKey", ChangeKey)))));
                        }));
                    }
                    break;
                case "ResolveNames":
                    messages.Add(ResolveNames((string)operation.Element(M + "UnresolvedEntry") ?? ""));
                    break;
                default:
                    // Any other operation, GetItem and FindItem included, turns the whole request
                    // into a SOAP fault with HTTP 500, although EWS answers those operations.
                    throw new InvalidOperationException("The stand-in does not answer " + name + ".");
            }
            return new XElement(M + name + "Response", new XAttribute(XNamespace.Xmlns + "m", M), new XAttribute(XNamespace.Xmlns + "t", T),
                new XElement(M + "ResponseMessages", messages));
        }

        private StoredFolder Resolve(string user, XElement id)
        {
            if (id.Name == T + "DistinguishedFolderId")
            {
                string address = (string)id.Element(T + "Mailbox")?.Element(T + "EmailAddress") ?? user;
                if (!mailboxes.TryGetValue(address, out List<StoredFolder> list))
                {
                    throw new EwsError("ErrorNonExistentMailbox", "The SMTP address has no mailbox associated with it.");
                }
                // Only msgfolderroot and the ten well-known folders made in the constructor exist
                // here. Other distinguished names that EWS knows, such as root or outbox, give
                // ErrorFolderNotFound.
                return list.FirstOrDefault(f => f.DistinguishedId == (string)id.Attribute("Id"))
                    ?? throw new EwsError("ErrorFolderNotFound", "The specified folder could not be found in the store.");
            }
            return mailboxes.Values.SelectMany(l => l).FirstOrDefault(f => f.Id == (string)id.Attribute("Id"))
                ?? throw new EwsError("ErrorFolderNotFound", "The specified folder could not be found in the store.");
        }

        private StoredFolder CreateFolder(StoredFolder parent, XElement xml)
        {
            string name = (string)xml.Element(T + "DisplayName");
            if (parent.Children.Any(c => string.Equals(c.DisplayName, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new EwsError("ErrorFolderExists", "A folder with the specified name already exists.");
            }
            string kind = xml.Name.LocalName;
            StoredFolder folder = new StoredFolder
            {
                DisplayName = name,
                Path = parent.Parent == null ? name : parent.Path + "\\" + name,
                FolderClass = (string)xml.Element(T + "FolderClass")
                    ?? (kind == "ContactsFolder" ? "IPF.Contact" : kind == "CalendarFolder" ? "IPF.Appointment" : kind == "TasksFolder" ? "IPF.Task" : "IPF.Note"),
                Mailbox = parent.Mailbox,
                Parent = parent
            };
            parent.Children.Add(folder);
            mailboxes[parent.Mailbox].Add(folder);
            Print("folder", folder, folder.FolderClass, folder.DisplayName);
            return folder;
        }

        private void StoreItem(StoredFolder folder, XElement xml)
        {
            string kind = xml.Name.LocalName;
            StoredItem item = new StoredItem
            {
                Xml = new XElement(xml),
                ItemClass = (string)xml.Element(T + "ItemClass")
                    ?? (kind == "Contact" ? "IPM.Contact" : kind == "CalendarItem" ? "IPM.Appointment" : kind == "Task" ? "IPM.Task" : "IPM.Note"),
                Subject = (string)xml.Element(T + "Subject") ?? MimeSubject((string)xml.Element(T + "MimeContent")) ?? (string)xml.Element(T + "DisplayName")
            };
            folder.Items.Add(item);
            XElement delivery = xml.Elements(T + "ExtendedProperty").FirstOrDefault(p => Tag((string)p.Element(T + "ExtendedFieldURI")?.Attribute("PropertyTag")) == 0x0E06);
            Print("item", folder, item.ItemClass, item.Subject, (string)delivery?.Element(T + "Value"));
        }

        private XElement ResolveNames(string entry)
        {
            string text = entry.StartsWith("SMTP:", StringComparison.OrdinalIgnoreCase) ? entry.Substring(5) : entry;
            // Matches only on a prefix of the account address. EWS also matches display names,
            // aliases and contacts, so a name that is not the start of an address finds nothing
            // here.
            List<string> hits = accounts.Keys.Where(a => a.StartsWith(text, StringComparison.OrdinalIgnoreCase)).OrderBy(a => a, StringComparer.OrdinalIgnoreCase).ToList();
            if (hits.Count == 0)
            {
                return Error("ResolveNames", "ErrorNameResolutionNoResults", "No results were found.");
            }
            bool many = hits.Count > 1;
            return new XElement(M + "ResolveNamesResponseMessage", new XAttribute("ResponseClass", many ? "Warning" : "Success"),
                many ? new XElement(M + "MessageText", "Multiple results were found.") : null,
                new XElement(M + "ResponseCode", many ? "ErrorNameResolutionMultipleResults" : "NoError"),
                many ? new XElement(M + "DescriptiveLinkKey", 0) : null,
                new XElement(M + "ResolutionSet", new XAttribute("TotalItemsInView", hits.Count), new XAttribute("IncludesLastItemInRange", "true"),
                    hits.Select(a => new XElement(T + "Resolution",
                        new XElement(T + "Mailbox", new XElement(T + "Name", a.Split('@')[0]), new XElement(T + "EmailAddress", a),
                            new XElement(T + "RoutingType", "SMTP"), new XElement(T + "MailboxType", "Mailbox")),
                        new XElement(T + "Contact", new XElement(T + "DisplayName", a.Split('@')[0]), new XElement(T + "Alias", a.Split('@')[0]))))));
        }

        private static XElement FolderXml(StoredFolder f)
        {
            string kind = f.FolderClass == null ? "Folder" : f.FolderClass.StartsWith("IPF.Contact") ? "ContactsFolder"
                : f.FolderClass.StartsWith("IPF.Appointment") ? "CalendarFolder" : f.FolderClass.StartsWith("IPF.Task") ? "TasksFolder" : "Folder";
            return new XElement(T + kind,
                new XElement(T + "FolderId", new XAttribute("Id", f.Id), new XAttribute("ChangeKey", ChangeKey)),
                f.Parent == null ? null : new XElement(T + "ParentFolderId", new XAttribute("Id", f.Parent.Id), new XAttribute("ChangeKey", ChangeKey)),
                f.FolderClass == null ? null : new XElement(T + "FolderClass", f.FolderClass),
                new XElement(T + "DisplayName", f.DisplayName),
                new XElement(T + "TotalCount", f.Items.Count),
                new XElement(T + "ChildFolderCount", f.Children.Count));
        }

        private static XElement Try(string operation, Func<XElement> answer)
        {
            try
            {
                return answer();
            }
            catch (EwsError e)
            {
                return Error(operation, e.Code, e.Message);
            }
        }

        private static XElement Success(string operation, XElement content)
        {
            return new XElement(M + operation + "ResponseMessage", new XAttribute("ResponseClass", "Success"), new XElement(M + "ResponseCode", "NoError"), content);
        }

        private static XElement Error(string operation, string code, string text)
        {
            return new XElement(M + operation + "ResponseMessage", new XAttribute("ResponseClass", "Error"),
                new XElement(M + "MessageText", text), new XElement(M + "ResponseCode", code), new XElement(M + "DescriptiveLinkKey", 0));
        }

        private static XDocument Envelope(XElement body)
        {
            // The envelope has no SOAP Header, so the ServerVersionInfo that EWS responses carry
            // is never sent.
            return new XDocument(new XElement(S + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", S), new XElement(S + "Body", body)));
        }

        private static void Send(HttpListenerContext context, int status, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = text.StartsWith("<") ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        private static void Print(string what, StoredFolder folder, string itemClass, string name, string delivered = null)
        {
            Console.WriteLine(what + " | " + folder.Mailbox + " | " + folder.Path + " | " + itemClass + " | " + name + (delivered == null ? "" : " | delivered " + delivered));
            Console.Out.Flush();
        }

        private static int Tag(string tag)
        {
            if (tag == null)
            {
                return -1;
            }
            return tag.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt32(tag.Substring(2), 16) : int.Parse(tag);
        }

        // The Subject header of base64 MIME content, decoded by MimeKit.
        private static string MimeSubject(string base64)
        {
            if (base64 == null)
            {
                return null;
            }
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(base64)))
            {
                return MimeMessage.Load(stream).Subject;
            }
        }

        private class EwsError : Exception
        {
            public EwsError(string code, string message) : base(message)
            {
                Code = code;
            }

            public string Code { get; }
        }
    }
}
