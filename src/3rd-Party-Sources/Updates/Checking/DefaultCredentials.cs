namespace Credentials
{
    public static class DefaultCredentials
    {
        public static System.Net.ICredentials GetDefaultCredential()
        {
            return System.Net.CredentialCache.DefaultCredentials;
        }
    }
}
