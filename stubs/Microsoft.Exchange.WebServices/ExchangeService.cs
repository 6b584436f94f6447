// Stand-in for the EWS Managed API (not served by any registry): ExchangeService, credentials and
// errors. Each call is a real EWS SOAP 1.1 request posted over HTTP(S) to ExchangeService.Url.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    internal static class Ews
    {
        internal static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        internal static readonly XNamespace M = "http://schemas.microsoft.com/exchange/services/2006/messages";
        internal static readonly XNamespace T = "http://schemas.microsoft.com/exchange/services/2006/types";

        // A types element, or null (left out) when there is no value.
        internal static XElement El(string name, object value)
        {
            return value == null ? null : new XElement(T + name, value);
        }

        internal static string Time(DateTime value)
        {
            return value.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }
    }

    public abstract class ExchangeCredentials
    {
        internal abstract string Authorization { get; }
    }

    public sealed class WebCredentials : ExchangeCredentials
    {
        private readonly string user;
        private readonly string password;

        public WebCredentials(string username, string password)
        {
            user = username;
            this.password = password;
        }

        internal override string Authorization => "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
    }

    public sealed class OAuthCredentials : ExchangeCredentials
    {
        private readonly string token;

        public OAuthCredentials(string token)
        {
            this.token = token;
        }

        internal override string Authorization => "Bearer " + token;
    }

    // HTTP-level failure: the message holds the status code and the server's text.
    public class ServiceRequestException : Exception
    {
        public ServiceRequestException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    // SOAP fault or a response message with ResponseClass="Error": the message is the server's text.
    public class ServiceResponseException : Exception
    {
        public ServiceResponseException(string message) : base(message)
        {
        }
    }

    public class ExchangeService
    {
        public Uri Url { get; set; }
        public ExchangeCredentials Credentials { get; set; }
        public IDictionary<string, string> HttpHeaders { get; } = new Dictionary<string, string>();

        public FindFoldersResults FindFolders(WellKnownFolderName parentFolderName, FolderView view)
        {
            return FindFolders(new FolderId(parentFolderName), view);
        }

        public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view)
        {
            XElement message = Call(new XElement(Ews.M + "FindFolder", new XAttribute("Traversal", "Shallow"),
                Folder.Shape(),
                new XElement(Ews.M + "IndexedPageFolderView", new XAttribute("MaxEntriesReturned", view.PageSize),
                    new XAttribute("Offset", 0), new XAttribute("BasePoint", "Beginning")),
                new XElement(Ews.M + "ParentFolderIds", parentFolderId.ToXml())), null);
            return new FindFoldersResults(message.Element(Ews.M + "RootFolder").Element(Ews.T + "Folders").Elements()
                .Select(e => new Folder(this, e)).ToList());
        }

        public NameResolutionCollection ResolveName(string nameToResolve, ResolveNameSearchLocation searchScope, bool returnContactDetails, PropertySet contactDataPropertySet)
        {
            string[] scopes = { "ActiveDirectory", "ActiveDirectoryContacts", "Contacts", "ContactsActiveDirectory" };
            XElement message = Call(new XElement(Ews.M + "ResolveNames",
                new XAttribute("ReturnFullContactData", returnContactDetails ? "true" : "false"),
                new XAttribute("SearchScope", scopes[(int)searchScope]),
                new XAttribute("ContactDataShape", contactDataPropertySet.BasePropertySet == BasePropertySet.IdOnly ? "IdOnly" : "AllProperties"),
                new XElement(Ews.M + "UnresolvedEntry", nameToResolve)), "ErrorNameResolutionNoResults");
            XElement set = message.Element(Ews.M + "ResolutionSet");
            return new NameResolutionCollection(set == null ? new List<NameResolution>()
                : set.Elements(Ews.T + "Resolution").Select(e => new NameResolution(this, e)).ToList());
        }

        // Sends one operation and returns its (first) response message. A response message with
        // ResponseClass="Error" throws, unless its ResponseCode is the tolerated one.
        internal XElement Call(XElement operation, string toleratedCode)
        {
            if (Url == null)
            {
                throw new InvalidOperationException("The Url property on the ExchangeService object must be set.");
            }
            XDocument envelope = new XDocument(new XElement(Ews.Soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soap", Ews.Soap), new XAttribute(XNamespace.Xmlns + "m", Ews.M), new XAttribute(XNamespace.Xmlns + "t", Ews.T),
                new XElement(Ews.Soap + "Header", new XElement(Ews.T + "RequestServerVersion", new XAttribute("Version", "Exchange2013_SP1"))),
                new XElement(Ews.Soap + "Body", operation)));
            XElement body = Post(envelope).Root.Element(Ews.Soap + "Body");
            XElement fault = body.Element(Ews.Soap + "Fault");
            if (fault != null)
            {
                throw new ServiceResponseException((string)fault.Element("faultstring"));
            }
            XElement message = body.Elements().First().Element(Ews.M + "ResponseMessages").Elements().First();
            if ((string)message.Attribute("ResponseClass") == "Error" && (string)message.Element(Ews.M + "ResponseCode") != toleratedCode)
            {
                throw new ServiceResponseException((string)message.Element(Ews.M + "MessageText") ?? (string)message.Element(Ews.M + "ResponseCode"));
            }
            return message;
        }

        private XDocument Post(XDocument envelope)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Accept = "text/xml";
            if (Credentials != null)
            {
                request.Headers["Authorization"] = Credentials.Authorization;
            }
            foreach (KeyValuePair<string, string> header in HttpHeaders)
            {
                request.Headers[header.Key] = header.Value;
            }
            byte[] data = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    return XDocument.Load(stream);
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse response)
            {
                string text;
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    text = reader.ReadToEnd();
                }
                string fault = null;
                try
                {
                    fault = (string)XDocument.Parse(text).Descendants("faultstring").FirstOrDefault();
                }
                catch (System.Xml.XmlException)
                {
                }
                if (fault != null)
                {
                    throw new ServiceResponseException(fault);
                }
                throw new ServiceRequestException("The request failed. The remote server returned an error: (" + (int)response.StatusCode + ") "
                    + response.StatusDescription + ". " + text, ex);
            }
            catch (WebException ex)
            {
                throw new ServiceRequestException("The request failed. " + ex.Message, ex);
            }
        }
    }

    public sealed class FindFoldersResults : IEnumerable<Folder>
    {
        private readonly List<Folder> folders;

        internal FindFoldersResults(List<Folder> folders)
        {
            this.folders = folders;
        }

        public IEnumerator<Folder> GetEnumerator() => folders.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class FolderView
    {
        public FolderView(int pageSize)
        {
            PageSize = pageSize;
        }

        internal int PageSize { get; }
    }

    public enum BasePropertySet
    {
        IdOnly,
        FirstClassProperties
    }

    public sealed class PropertySet
    {
        public PropertySet(BasePropertySet basePropertySet)
        {
            BasePropertySet = basePropertySet;
        }

        internal BasePropertySet BasePropertySet { get; }
    }

    public enum ResolveNameSearchLocation
    {
        DirectoryOnly,
        DirectoryThenContacts,
        ContactsOnly,
        ContactsThenDirectory
    }

    public sealed class NameResolution
    {
        internal NameResolution(ExchangeService service, XElement xml)
        {
            XElement mailbox = xml.Element(Ews.T + "Mailbox");
            Mailbox = new EmailAddress { Name = (string)mailbox?.Element(Ews.T + "Name"), Address = (string)mailbox?.Element(Ews.T + "EmailAddress") };
            XElement contact = xml.Element(Ews.T + "Contact");
            if (contact != null)
            {
                Contact = new Contact(service) { DisplayName = (string)contact.Element(Ews.T + "DisplayName"), Alias = (string)contact.Element(Ews.T + "Alias") };
            }
        }

        public EmailAddress Mailbox { get; }
        public Contact Contact { get; }
    }

    public sealed class NameResolutionCollection : IEnumerable<NameResolution>
    {
        private readonly List<NameResolution> items;

        internal NameResolutionCollection(List<NameResolution> items)
        {
            this.items = items;
        }

        public IEnumerator<NameResolution> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
