/*
 * Wraps InfoCryptor for answers, supplying through OnKeyGen the key string it encrypts and
 * decrypts with.
 */
using System.Runtime.CompilerServices;

namespace Quariza.UAMS.BusinessLogic
{
    class AnswerSecurity
    {
        public AnswerSecurity()
        {
            m_Cryptor = new InfoCryptor();
            m_Cryptor.OnKeyGen += new InfoCryptor.KeyGenDelegate(Handler);
        }

        /// <summary>
        /// Ignores the seed and returns the same string on every call.
        /// </summary>
        public string Handler(int seed)
        {
            return "<answer-encryption-key>";
        }

        public string Encrypt(string Data)
        {
            return m_Cryptor.EncryptData(Data);
        }

        public string Decrypt(string Data)
        {
            return m_Cryptor.DecryptData(Data);
        }

        private InfoCryptor m_Cryptor;
    }
}
