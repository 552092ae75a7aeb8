/*
 * Names three logon modes as string constants: quick, account and LDAP.
 */
namespace ixvatro.client.domain.parameter
{
    public class LogonMode
    {
        public const string Quick = "Quick";

        public const string Account = "Account";

        public const string Ldap = "Ldap";
    }
}
