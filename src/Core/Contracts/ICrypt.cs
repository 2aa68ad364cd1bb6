namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts
{
    public interface ICrypt
    {
        /// <summary>
        /// opt 1 encrypts the object's string properties, any other value decrypts them.
        /// </summary>
        T CryptObject<T>(T obj, int opt);

        string Decrypt(string encryptedString, bool sso = false);

        string Encrypt(string str, bool sso = false);
    }
}
