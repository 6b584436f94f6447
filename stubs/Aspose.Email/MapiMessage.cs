// Stand-in for Aspose.Email's MapiMessage: one PST/OST item read through libpff (properties, recipients,
// attachments), saved as an RFC 822 .eml through MimeKit or turned into a contact/calendar/task item.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Aspose.Email.Storage.Pst;
using MimeKit;

namespace Aspose.Email.Mapi
{
    public interface IMapiMessageItem
    {
    }

    public class MapiMessage : IMapiMessageItem
    {
        private readonly List<PropertyBag> recipients = new List<PropertyBag>();

        internal MapiMessage(IntPtr item)
        {
            Properties = PropertyBag.FromItem(item, 0);
            IntPtr list = IntPtr.Zero;
            if (Libpff.libpff_message_get_recipients(item, ref list, IntPtr.Zero) == 1)
            {
                recipients = PropertyBag.AllSets(list);
                Libpff.Free(list);
            }
            Attachments = new List<MapiAttachment>();
            int count;
            Libpff.libpff_message_get_number_of_attachments(item, out count, IntPtr.Zero);
            for (int i = 0; i < count; i++)
            {
                IntPtr attachment = IntPtr.Zero;
                if (Libpff.libpff_message_get_attachment(item, i, ref attachment, IntPtr.Zero) == 1)
                {
                    int type;
                    Libpff.libpff_attachment_get_type(attachment, out type, IntPtr.Zero);
                    // Only attachments of libpff type 'd' (plain data) are kept, so embedded
                    // messages and linked attachments are dropped; Aspose lists embedded messages
                    // among a message's attachments.
                    if (type == 'd')
                    {
                        Attachments.Add(new MapiAttachment(attachment));
                    }
                    Libpff.Free(attachment);
                }
            }
        }

        internal PropertyBag Properties { get; private set; }

        internal List<MapiAttachment> Attachments { get; private set; }

        public string MessageClass
        {
            get { return Properties.String(0x001A) ?? ""; }
        }

        public string Subject
        {
            get
            {
                string subject = Properties.String(0x0037);
                if (subject != null && subject.Length >= 2 && subject[0] == '\u0001')
                {
                    subject = subject.Substring(2);
                }
                return subject ?? Properties.String(0x0070);
            }
        }

        public string Body
        {
            get { return Properties.String(0x1000); }
        }

        public DateTime DeliveryTime
        {
            get { return Properties.Time(0x0E06) ?? Properties.Time(0x0039) ?? Properties.Time(0x3007) ?? DateTime.MinValue; }
        }

        private string HtmlBody
        {
            get
            {
                byte[] data = Properties.Get(0x1013) as byte[];
                if (data == null)
                {
                    return Properties.String(0x1013);
                }
                try
                {
                    return Encoding.GetEncoding((Properties.Get(0x3FDE) as int?) ?? 65001).GetString(data).TrimEnd('\0');
                }
                catch (Exception)
                {
                    return Encoding.UTF8.GetString(data).TrimEnd('\0');
                }
            }
        }

        /// <summary>
        /// The options argument is ignored here: the message is always written as RFC 822 .eml with
        /// CRLF line ends, whereas Aspose writes whichever format the options select, such as MSG.
        /// </summary>
        public void Save(string path, SaveOptions options)
        {
            var message = new MimeMessage();
            string headers = Properties.String(0x007D);
            if (!string.IsNullOrEmpty(headers))
            {
                // The stored transport headers, less the MIME ones that describe the original body.
                message.Headers.Clear();
                foreach (Header header in HeaderList.Load(new MemoryStream(Encoding.UTF8.GetBytes(headers + "\r\n"))))
                {
                    if (!header.Field.StartsWith("Content-", StringComparison.OrdinalIgnoreCase) && !header.Field.Equals("MIME-Version", StringComparison.OrdinalIgnoreCase))
                    {
                        message.Headers.Add(header);
                    }
                }
            }
            else
            {
                AddAddress(message.From, Properties.String(0x0C1A) ?? Properties.String(0x0042),
                    Properties.String(0x5D01), Properties.String(0x0C1F), Properties.String(0x5D02), Properties.String(0x0065));
                foreach (PropertyBag recipient in recipients)
                {
                    int type = (recipient.Get(0x0C15) as int?) ?? 1;
                    InternetAddressList list = type == 2 ? message.Cc : type == 3 ? message.Bcc : message.To;
                    AddAddress(list, recipient.String(0x3001), recipient.String(0x39FE), recipient.String(0x3003));
                }
                DateTime? date = Properties.Time(0x0E06) ?? Properties.Time(0x0039);
                if (date.HasValue)
                {
                    message.Date = new DateTimeOffset(date.Value);
                }
                message.Subject = Subject ?? "";
            }
            var builder = new BodyBuilder { TextBody = Body, HtmlBody = HtmlBody };
            foreach (MapiAttachment attachment in Attachments)
            {
                ContentType type;
                if (attachment.MimeType != null && ContentType.TryParse(attachment.MimeType, out type))
                {
                    builder.Attachments.Add(attachment.FileName ?? "attachment", attachment.BinaryData, type);
                }
                else
                {
                    builder.Attachments.Add(attachment.FileName ?? "attachment", attachment.BinaryData);
                }
            }
            message.Body = builder.ToMessageBody();
            var format = FormatOptions.Default.Clone();
            format.NewLineFormat = NewLineFormat.Dos;
            message.WriteTo(format, path);
        }

        // Adds the first of the addresses that is an SMTP address (Exchange X.500 ones are passed over).
        private static void AddAddress(InternetAddressList list, string name, params string[] addresses)
        {
            foreach (string address in addresses)
            {
                MailboxAddress mailbox;
                if (!string.IsNullOrEmpty(address) && MailboxAddress.TryParse(address, out mailbox))
                {
                    mailbox.Name = name;
                    list.Add(mailbox);
                    return;
                }
            }
        }

        /// <summary>
        /// Only contact, appointment and task classes become typed items here. Any other class,
        /// such as IPM.StickyNote or IPM.DistList, gives back the message itself, where Aspose
        /// returns its MapiNote or MapiDistributionList.
        /// </summary>
        public IMapiMessageItem ToMapiMessageItem()
        {
            if (MessageClass.StartsWith("IPM.Contact", StringComparison.OrdinalIgnoreCase))
            {
                return new MapiContact(this);
            }
            if (MessageClass.StartsWith("IPM.Appointment", StringComparison.OrdinalIgnoreCase))
            {
                return new MapiCalendar(this);
            }
            if (MessageClass.StartsWith("IPM.Task", StringComparison.OrdinalIgnoreCase))
            {
                return new MapiTask(this);
            }
            return this;
        }
    }

    public class MapiAttachment
    {
        internal MapiAttachment(IntPtr attachment)
        {
            PropertyBag bag = PropertyBag.FromItem(attachment, 0);
            FileName = bag.String(0x3707) ?? bag.String(0x3704) ?? bag.String(0x3001);
            MimeType = bag.String(0x370E);
            ulong size;
            Libpff.libpff_attachment_get_data_size(attachment, out size, IntPtr.Zero);
            BinaryData = new byte[size];
            int done = 0;
            while (done < BinaryData.Length)
            {
                byte[] chunk = new byte[Math.Min(BinaryData.Length - done, 1 << 20)];
                long read = (long)Libpff.libpff_attachment_data_read_buffer(attachment, chunk, (UIntPtr)chunk.Length, IntPtr.Zero);
                if (read <= 0)
                {
                    break;
                }
                Buffer.BlockCopy(chunk, 0, BinaryData, done, (int)read);
                done += (int)read;
            }
        }

        public string FileName { get; private set; }

        public byte[] BinaryData { get; private set; }

        internal string MimeType { get; private set; }
    }
}
