// Stand-in for the EWS Managed API: items saved with CreateItem (EmailMessage, Contact, Appointment,
// Task) and their property types. Only the properties that were set are sent, in EWS schema order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>
    /// Each item is saved with one CreateItem request, whose element Item.Save assembles from Head,
    /// Subject, Body, Attachments and the subclass's Tail. Unlike the EWS Managed API, Save here
    /// does not throw for an item that was already saved, and it does not give the item the id the
    /// server returns: the reply is discarded and there is no Id property.
    /// </summary>
    public enum BodyType
    {
        HTML,
        Text
    }

    public sealed class MessageBody
    {
        private readonly BodyType bodyType;
        private readonly string text;

        public MessageBody(BodyType bodyType, string text)
        {
            this.bodyType = bodyType;
            this.text = text;
        }

        public static implicit operator MessageBody(string text)
        {
            return new MessageBody(BodyType.HTML, text);
        }

        internal XElement ToXml()
        {
            return new XElement(Ews.T + "Body", new XAttribute("BodyType", bodyType.ToString()), text ?? "");
        }
    }

    public sealed class MimeContent
    {
        private readonly string characterSet;
        private readonly byte[] content;

        public MimeContent(string characterSet, byte[] content)
        {
            this.characterSet = characterSet;
            this.content = content;
        }

        internal XElement ToXml()
        {
            return new XElement(Ews.T + "MimeContent", characterSet == null ? null : new XAttribute("CharacterSet", characterSet), Convert.ToBase64String(content));
        }
    }

    // File attachments are sent inline in the CreateItem item.
    public sealed class AttachmentCollection
    {
        private readonly List<XElement> files = new List<XElement>();

        public void AddFileAttachment(string name, byte[] content)
        {
            files.Add(new XElement(Ews.T + "FileAttachment", new XElement(Ews.T + "Name", name), new XElement(Ews.T + "Content", Convert.ToBase64String(content))));
        }

        internal XElement ToXml()
        {
            return files.Count == 0 ? null : new XElement(Ews.T + "Attachments", files);
        }
    }

    public enum MapiPropertyType
    {
        Binary,
        Boolean,
        Integer,
        Long,
        String,
        SystemTime
    }

    public sealed class ExtendedPropertyDefinition
    {
        public ExtendedPropertyDefinition(int tag, MapiPropertyType mapiType)
        {
            Tag = tag;
            MapiType = mapiType;
        }

        internal int Tag { get; }
        internal MapiPropertyType MapiType { get; }
    }

    public abstract class Item
    {
        private readonly ExchangeService service;

        protected Item(ExchangeService service)
        {
            this.service = service;
        }

        public string Subject { get; set; }
        public MessageBody Body { get; set; }
        public AttachmentCollection Attachments { get; } = new AttachmentCollection();

        public void Save(FolderId parentFolderId)
        {
            XElement item = new XElement(Ews.T + ElementName, Head(), Ews.El("Subject", Subject), Body?.ToXml(), Attachments.ToXml(), Tail());
            service.Call(new XElement(Ews.M + "CreateItem", CreateAttribute,
                new XElement(Ews.M + "SavedItemFolderId", parentFolderId.ToXml()),
                new XElement(Ews.M + "Items", item)), null);
        }

        internal abstract string ElementName { get; }
        internal virtual XAttribute CreateAttribute => null;

        // Item fields before Subject (MimeContent, ItemClass) and after Attachments.
        internal virtual IEnumerable<XElement> Head() => null;
        internal abstract IEnumerable<XElement> Tail();
    }

    public class EmailMessage : Item
    {
        private readonly Dictionary<int, XElement> extendedProperties = new Dictionary<int, XElement>();

        public EmailMessage(ExchangeService service) : base(service)
        {
        }

        public MimeContent MimeContent { get; set; }
        public string ItemClass { get; set; }

        public void SetExtendedProperty(ExtendedPropertyDefinition definition, object value)
        {
            string text = value is DateTime time ? Ews.Time(time) : Convert.ToString(value, CultureInfo.InvariantCulture);
            extendedProperties[definition.Tag] = new XElement(Ews.T + "ExtendedProperty",
                new XElement(Ews.T + "ExtendedFieldURI", new XAttribute("PropertyTag", "0x" + definition.Tag.ToString("x4")), new XAttribute("PropertyType", definition.MapiType.ToString())),
                new XElement(Ews.T + "Value", text));
        }

        internal override string ElementName => "Message";
        internal override XAttribute CreateAttribute => new XAttribute("MessageDisposition", "SaveOnly");
        internal override IEnumerable<XElement> Head() => new[] { MimeContent?.ToXml(), Ews.El("ItemClass", ItemClass) };
        internal override IEnumerable<XElement> Tail() => extendedProperties.Values;
    }

    public enum FileAsMapping
    {
        None,
        SurnameCommaGivenName,
        GivenNameSpaceSurname,
        Company
    }

    public sealed class EmailAddress
    {
        public string Name { get; set; }
        public string Address { get; set; }
    }

    public enum EmailAddressKey
    {
        EmailAddress1,
        EmailAddress2,
        EmailAddress3
    }

    public sealed class PhysicalAddressEntry
    {
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string CountryOrRegion { get; set; }
        public string PostalCode { get; set; }
    }

    public enum PhysicalAddressKey
    {
        Business,
        Home,
        Other
    }

    public enum PhoneNumberKey
    {
        AssistantPhone,
        BusinessFax,
        BusinessPhone,
        BusinessPhone2,
        Callback,
        CarPhone,
        CompanyMainPhone,
        HomeFax,
        HomePhone,
        HomePhone2,
        Isdn,
        MobilePhone,
        OtherTelephone,
        Pager,
        PrimaryPhone,
        RadioPhone,
        Telex,
        TtyTddPhone
    }

    // Contact.EmailAddresses, PhysicalAddresses and PhoneNumbers: entries by key.
    public sealed class DictionaryProperty<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> entries = new Dictionary<TKey, TValue>();

        public TValue this[TKey key]
        {
            get => entries[key];
            set => entries[key] = value;
        }

        internal XElement ToXml(string name, Func<TValue, object[]> entry)
        {
            XElement[] list = entries.Where(e => e.Value != null).Select(e => new XElement(Ews.T + "Entry", new XAttribute("Key", e.Key), entry(e.Value)))
                .Where(e => !e.IsEmpty || e.Attributes().Count() > 1).ToArray();
            return list.Length == 0 ? null : new XElement(Ews.T + name, list);
        }
    }

    public class Contact : Item
    {
        private FileAsMapping? fileAsMapping;

        public Contact(ExchangeService service) : base(service)
        {
        }

        public string DisplayName { get; set; }
        public string GivenName { get; set; }
        public string MiddleName { get; set; }
        public string Surname { get; set; }
        public string Initials { get; set; }
        public string NickName { get; set; }
        public string CompanyName { get; set; }
        public string Department { get; set; }
        public string Manager { get; set; }
        public string OfficeLocation { get; set; }
        public string Profession { get; set; }
        public string JobTitle { get; set; }
        public string AssistantName { get; set; }
        public string BusinessHomePage { get; set; }
        public string SpouseName { get; set; }
        public string Alias { get; internal set; }
        public FileAsMapping FileAsMapping { get => fileAsMapping ?? FileAsMapping.None; set => fileAsMapping = value; }
        public DictionaryProperty<EmailAddressKey, EmailAddress> EmailAddresses { get; } = new DictionaryProperty<EmailAddressKey, EmailAddress>();
        public DictionaryProperty<PhysicalAddressKey, PhysicalAddressEntry> PhysicalAddresses { get; } = new DictionaryProperty<PhysicalAddressKey, PhysicalAddressEntry>();
        public DictionaryProperty<PhoneNumberKey, string> PhoneNumbers { get; } = new DictionaryProperty<PhoneNumberKey, string>();

        internal override string ElementName => "Contact";

        internal override IEnumerable<XElement> Tail()
        {
            string[] fileAs = { "None", "LastCommaFirst", "FirstSpaceLast", "Company" };
            return new[]
            {
                fileAsMapping == null ? null : Ews.El("FileAsMapping", fileAs[(int)fileAsMapping.Value]),
                Ews.El("DisplayName", DisplayName),
                Ews.El("GivenName", GivenName),
                Ews.El("Initials", Initials),
                Ews.El("MiddleName", MiddleName),
                Ews.El("Nickname", NickName),
                Ews.El("CompanyName", CompanyName),
                EmailAddresses.ToXml("EmailAddresses", a => new object[] { a.Name == null ? null : new XAttribute("Name", a.Name), a.Address }),
                PhysicalAddresses.ToXml("PhysicalAddresses", a => new object[] { Ews.El("Street", a.Street), Ews.El("City", a.City),
                    Ews.El("State", a.State), Ews.El("CountryOrRegion", a.CountryOrRegion), Ews.El("PostalCode", a.PostalCode) }),
                PhoneNumbers.ToXml("PhoneNumbers", p => new object[] { p }),
                Ews.El("AssistantName", AssistantName),
                Ews.El("BusinessHomePage", BusinessHomePage),
                Ews.El("Department", Department),
                Ews.El("JobTitle", JobTitle),
                Ews.El("Manager", Manager),
                Ews.El("OfficeLocation", OfficeLocation),
                Ews.El("Profession", Profession),
                Ews.El("SpouseName", SpouseName),
                Ews.El("Surname", Surname)
            };
        }
    }

    public class Appointment : Item
    {
        private DateTime? start;
        private DateTime? end;

        public Appointment(ExchangeService service) : base(service)
        {
        }

        public DateTime Start { get => start ?? default(DateTime); set => start = value; }
        public DateTime End { get => end ?? default(DateTime); set => end = value; }
        public string Location { get; set; }

        internal override string ElementName => "CalendarItem";
        internal override XAttribute CreateAttribute => new XAttribute("SendMeetingInvitations", "SendToNone");

        internal override IEnumerable<XElement> Tail() => new[]
        {
            start == null ? null : Ews.El("Start", Ews.Time(start.Value)),
            end == null ? null : Ews.El("End", Ews.Time(end.Value)),
            Ews.El("Location", Location)
        };
    }

    public class Task : Item
    {
        public Task(ExchangeService service) : base(service)
        {
        }

        public DateTime? StartDate { get; set; }
        public DateTime? DueDate { get; set; }

        internal override string ElementName => "Task";

        internal override IEnumerable<XElement> Tail() => new[]
        {
            DueDate == null ? null : Ews.El("DueDate", Ews.Time(DueDate.Value)),
            StartDate == null ? null : Ews.El("StartDate", Ews.Time(StartDate.Value))
        };
    }
}
