// Stand-in for Aspose.Email's MapiContact, MapiCalendar and MapiTask: typed views of a MapiMessage,
// filled from its MAPI properties and its named properties (PSETID_Address/_Appointment/_Task/_Common).
using System;
using System.Collections.Generic;
using Aspose.Email.Storage.Pst;

namespace Aspose.Email.Mapi
{
    public class MapiContact : IMapiMessageItem
    {
        /// <summary>
        /// Private in this stub, so a contact can only come from MapiMessage.ToMapiMessageItem,
        /// unlike Aspose, whose MapiContact has a public parameterless constructor for building a
        /// new contact.
        /// </summary>
        private MapiContact()
        {
            NameInfo = new MapiContactName();
            ProfessionalInfo = new MapiContactProfessional();
            PersonalInfo = new MapiContactPersonal();
            PhysicalAddresses = new MapiContactAddresses();
            ElectronicAddresses = new MapiContactElectronicAddresses();
            Telephones = new MapiContactTelephones();
        }

        internal MapiContact(MapiMessage message) : this()
        {
            PropertyBag p = message.Properties;
            Guid a = PropertyBag.PsetidAddress;
            NameInfo.DisplayName = p.String(0x3001);
            NameInfo.GivenName = p.String(0x3A06);
            NameInfo.MiddleName = p.String(0x3A44);
            NameInfo.Surname = p.String(0x3A11);
            NameInfo.Initials = p.String(0x3A0A);
            NameInfo.Nickname = p.String(0x3A4F);
            ProfessionalInfo.CompanyName = p.String(0x3A16);
            ProfessionalInfo.DepartmentName = p.String(0x3A18);
            ProfessionalInfo.ManagerName = p.String(0x3A4E);
            ProfessionalInfo.OfficeLocation = p.String(0x3A19);
            ProfessionalInfo.Profession = p.String(0x3A46);
            ProfessionalInfo.Title = p.String(0x3A17);
            ProfessionalInfo.Assistant = p.String(0x3A30);
            PersonalInfo.BusinessHomePage = p.String(0x3A51);
            PersonalInfo.SpouseName = p.String(0x3A48);
            PhysicalAddresses.HomeAddress = new MapiContactAddress(p, p.String(a, 0x801A), 0x3A5D, 0x3A59, 0x3A5C, 0x3A5B, 0x3A5A, p.String(a, 0x80DA));
            PhysicalAddresses.WorkAddress = new MapiContactAddress(p, p.String(a, 0x801B), 0x3A29, 0x3A27, 0x3A28, 0x3A2A, 0x3A26, p.String(a, 0x80DB));
            PhysicalAddresses.OtherAddress = new MapiContactAddress(p, p.String(a, 0x801C), 0x3A63, 0x3A5F, 0x3A62, 0x3A61, 0x3A60, p.String(a, 0x80DC));
            ElectronicAddresses.Email1 = new MapiContactEmail { DisplayName = p.String(a, 0x8080), EmailAddress = p.String(a, 0x8083) };
            ElectronicAddresses.Email2 = new MapiContactEmail { DisplayName = p.String(a, 0x8090), EmailAddress = p.String(a, 0x8093) };
            ElectronicAddresses.Email3 = new MapiContactEmail { DisplayName = p.String(a, 0x80A0), EmailAddress = p.String(a, 0x80A3) };
            ElectronicAddresses.HomeFax = new MapiContactFax { FaxNumber = p.String(0x3A25) };
            ElectronicAddresses.BusinessFax = new MapiContactFax { FaxNumber = p.String(0x3A24) };
            Telephones.AssistantTelephoneNumber = p.String(0x3A2E);
            Telephones.Business2TelephoneNumber = p.String(0x3A1B);
            Telephones.BusinessTelephoneNumber = p.String(0x3A08);
            Telephones.CallbackTelephoneNumber = p.String(0x3A02);
            Telephones.CarTelephoneNumber = p.String(0x3A1E);
            Telephones.CompanyMainTelephoneNumber = p.String(0x3A57);
            Telephones.Home2TelephoneNumber = p.String(0x3A2F);
            Telephones.HomeTelephoneNumber = p.String(0x3A09);
            Telephones.IsdnNumber = p.String(0x3A2D);
            Telephones.MobileTelephoneNumber = p.String(0x3A1C);
            Telephones.OtherTelephoneNumber = p.String(0x3A1F);
            Telephones.PagerTelephoneNumber = p.String(0x3A21);
            Telephones.PrimaryTelephoneNumber = p.String(0x3A1A);
            Telephones.RadioTelephoneNumber = p.String(0x3A1D);
            Telephones.TelexNumber = p.String(0x3A2C);
            Telephones.TtyTddPhoneNumber = p.String(0x3A4B);
            Body = message.Body;
        }

        public MapiContactName NameInfo { get; set; }

        public MapiContactProfessional ProfessionalInfo { get; set; }

        public MapiContactPersonal PersonalInfo { get; set; }

        public MapiContactAddresses PhysicalAddresses { get; set; }

        public MapiContactElectronicAddresses ElectronicAddresses { get; set; }

        public MapiContactTelephones Telephones { get; set; }

        public string Body { get; set; }
    }

    public class MapiContactName
    {
        public string DisplayName { get; set; }
        public string GivenName { get; set; }
        public string MiddleName { get; set; }
        public string Surname { get; set; }
        public string Initials { get; set; }
        public string Nickname { get; set; }
    }

    public class MapiContactProfessional
    {
        public string CompanyName { get; set; }
        public string DepartmentName { get; set; }
        public string ManagerName { get; set; }
        public string OfficeLocation { get; set; }
        public string Profession { get; set; }
        public string Title { get; set; }
        public string Assistant { get; set; }
    }

    public class MapiContactPersonal
    {
        public string BusinessHomePage { get; set; }
        public string SpouseName { get; set; }
    }

    public class MapiContactAddresses
    {
        public MapiContactAddress HomeAddress { get; set; } = new MapiContactAddress();
        public MapiContactAddress WorkAddress { get; set; } = new MapiContactAddress();
        public MapiContactAddress OtherAddress { get; set; } = new MapiContactAddress();
    }

    public class MapiContactAddress
    {
        public MapiContactAddress()
        {
        }

        internal MapiContactAddress(PropertyBag p, string address, uint street, uint city, uint state, uint postalCode, uint country, string countryCode)
        {
            Address = address;
            Street = p.String(street);
            City = p.String(city);
            StateOrProvince = p.String(state);
            PostalCode = p.String(postalCode);
            Country = p.String(country);
            CountryCode = countryCode;
        }

        public string Address { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public string PostalCode { get; set; }
        public string StateOrProvince { get; set; }
        public string Street { get; set; }
    }

    public class MapiContactElectronicAddresses
    {
        public MapiContactEmail Email1 { get; set; } = new MapiContactEmail();
        public MapiContactEmail Email2 { get; set; } = new MapiContactEmail();
        public MapiContactEmail Email3 { get; set; } = new MapiContactEmail();
        public MapiContactFax HomeFax { get; set; } = new MapiContactFax();
        public MapiContactFax BusinessFax { get; set; } = new MapiContactFax();
    }

    public class MapiContactEmail
    {
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
    }

    public class MapiContactFax
    {
        public string FaxNumber { get; set; }
    }

    public class MapiContactTelephones
    {
        public string AssistantTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string IsdnNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string PagerTelephoneNumber { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string TelexNumber { get; set; }
        public string TtyTddPhoneNumber { get; set; }
    }

    public class MapiCalendar : IMapiMessageItem
    {
        public MapiCalendar()
        {
            Attachments = new List<MapiAttachment>();
        }

        internal MapiCalendar(MapiMessage message)
        {
            PropertyBag p = message.Properties;
            Guid a = PropertyBag.PsetidAppointment;
            Subject = message.Subject;
            Body = message.Body;
            Location = p.String(a, 0x8208);
            StartDate = p.Time(a, 0x820D) ?? p.Time(0x0060) ?? DateTime.MinValue;
            EndDate = p.Time(a, 0x820E) ?? p.Time(0x0061) ?? DateTime.MinValue;
            Attachments = message.Attachments;
        }

        public string Subject { get; set; }
        public string Body { get; set; }
        public string Location { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public List<MapiAttachment> Attachments { get; private set; }
    }

    public class MapiTask : IMapiMessageItem
    {
        /// <summary>
        /// This internal constructor is the only one, so a task can only come from a stored
        /// message, unlike Aspose, whose MapiTask also has public constructors that take a subject,
        /// body, start date and due date.
        /// </summary>
        internal MapiTask(MapiMessage message)
        {
            PropertyBag p = message.Properties;
            Guid t = PropertyBag.PsetidTask;
            Guid c = PropertyBag.PsetidCommon;
            Subject = message.Subject;
            Body = message.Body;
            StartDate = p.Time(t, 0x8104) ?? p.Time(c, 0x8516) ?? DateTime.MinValue;
            DueDate = p.Time(t, 0x8105) ?? p.Time(c, 0x8517) ?? DateTime.MinValue;
            Attachments = message.Attachments;
        }

        public string Subject { get; set; }
        public string Body { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public List<MapiAttachment> Attachments { get; private set; }
    }
}
