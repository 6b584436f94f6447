// Stand-in for Aspose.Email's SaveOptions and SecurityOptions: the option values the program passes
// to MapiMessage.Save (EML only) and to ImapClient (mapped to MailKit's SecureSocketOptions).
namespace Aspose.Email
{
    public class SaveOptions
    {
        public static readonly SaveOptions DefaultEml = new SaveOptions();
    }
}

namespace Aspose.Email.Clients
{
    public enum SecurityOptions
    {
        Auto,
        None,
        SSLAuto,
        SSLExplicit,
        SSLImplicit
    }
}
