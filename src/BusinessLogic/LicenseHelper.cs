using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

using Quariza.UAMS.DataAccess;
using Quariza.Utils;

namespace Quariza.UAMS.BusinessLogic
{
    /// <summary>
    /// Reads the licence file named in Data/GeneralSettings. A licence is valid only when it carries
    /// the maker's signature over its number of licences; without one there are no licences.
    /// </summary>
    public class LicenseHelper
    {
        // The maker's verification key is withheld from this code and stays a placeholder.
        private const string MakerPublicKey = "<licence-verification-key>";

        private IConfiguration m_Configuration;
        private int m_NumberOfLicenses;
        private int m_NumberOfActiveRegisteredUserAccounts;

        public LicenseHelper(IConfiguration configuration)
        {
            m_Configuration = configuration;
        }

        public int NumberOfLicenses
        {
            get { return CheckLicenseFile() ? m_NumberOfLicenses : 0; }
        }

        public int NumberOfActiveRegisteredUserAccounts
        {
            get { return m_NumberOfActiveRegisteredUserAccounts; }
            set { m_NumberOfActiveRegisteredUserAccounts = value; }
        }

        public bool CanRegister()
        {
            return m_NumberOfActiveRegisteredUserAccounts < NumberOfLicenses;
        }

        public bool CheckLicenseFile()
        {
            try
            {
                DataConfig dataConfig = (DataConfig)m_Configuration.GetConfig("Data/GeneralSettings");
                XmlDocument license = new XmlDocument();
                license.Load(dataConfig.LicenseFileName);
                string numberOfLicenses = license.DocumentElement.SelectSingleNode("NumberOfLicenses").InnerText;
                byte[] signature = Convert.FromBase64String(license.DocumentElement.SelectSingleNode("Signature").InnerText);
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(MakerPublicKey);
                    if (!rsa.VerifyData(Encoding.UTF8.GetBytes(numberOfLicenses), "SHA256", signature))
                        return false;
                }
                m_NumberOfLicenses = int.Parse(numberOfLicenses);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
