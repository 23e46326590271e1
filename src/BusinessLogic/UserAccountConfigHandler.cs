using System.Configuration;
using System.Xml;

namespace Quariza.UAMS.BusinessLogic
{
    /// <summary>
    /// Configuration section handler for UserAccountConfig.
    /// </summary>
    public class UserAccountConfigHandler : IConfigurationSectionHandler
    {
        public UserAccountConfigHandler()
        {
        }

        /// <summary>
        /// Do not use do not mark as override.
        /// </summary>
        public object Create(object parent, object configContext, System.Xml.XmlNode section)
        {
            bool validationResult = UserAccountConfig.Validate(section);

            UserAccountConfig userAccountConfig = new UserAccountConfig(section);

            return userAccountConfig;
        }
    }
}
