/*
 * Mail systems that select email listener settings and email templates.
 */
namespace Quariza.UAMS
{
    public enum EMailSystemType
    {
        MAPI, SMTP
    }
}
