/*
 * Loads and stores e-mail listener settings through a data manager that DataManagerFactory creates
 * for the EMailListener type. GetEMailListener turns an EMailSystemType into the text "MAPI" or
 * "SMTP" and asks for that system's settings. It maps the first row, by column position, onto a
 * new EMailListenerSettings and marks it Clean. Update does the reverse:
 * EMailListenerSettings.Update calls it with itself, and it copies each property into a named,
 * typed parameter for UpdateSettings.
 */
using System;
using System.Data;
using Quariza.UAMS.DataAccess;
using Quariza.UAMS;
using Quariza.Utils;

namespace Quariza.UAMS.BusinessLogic
{
    /// <summary>
    /// EMailListenerSettingsManager manages information about EMail Listener Settings
    /// </summary>			
    public class EMailListenerSettingsManager : IEMailListenerSettingsManager, IBusinessEntityFactory
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configuration">The configuration of the system.</param>		
        public EMailListenerSettingsManager(IConfiguration configuration)
        {   
            DataManagerFactory dataManFactory = new DataManagerFactory(configuration);
            // The cast expects an IEMailListenerDataManager; any other object makes the
            // constructor throw InvalidCastException.
            m_DataManager = (IEMailListenerDataManager)dataManFactory.CreateDataManager(DataManagerType.EMailListener);
            m_Configuration = configuration;		
        }           
        #endregion

        #region Public API method implemintation
        /// <summary>
        /// Updates the e-mail listener settings according to information in the 'EMailListener' object.
        /// </summary>
        /// <param name="EMailListener">An object containing the new settings.</param> 
        public void Update(IEMailListenerSettings EMailListener)
        {
            IDataManagerParameters dataManParams = new DataManagerParameters();           

            // The system name is written under "EMailSystemType". Every value except Active is
            // passed as a String, and Active is passed as a Bit.
            dataManParams.Add("EMailSystemType", new DataManagerParameter(DataManagerParameterType.String, EMailListener.EMailSystem));
            dataManParams.Add("Server", new DataManagerParameter(DataManagerParameterType.String, EMailListener.Server));
            dataManParams.Add("ServerUserName", new DataManagerParameter(DataManagerParameterType.String, EMailListener.ServerUserName));
            dataManParams.Add("ServerUserPassword", new DataManagerParameter(DataManagerParameterType.String, EMailListener.ServerUserPassword));
            dataManParams.Add("Mailbox", new DataManagerParameter(DataManagerParameterType.String, EMailListener.Mailbox));
            dataManParams.Add("Password", new DataManagerParameter(DataManagerParameterType.String, EMailListener.Password));
            dataManParams.Add("FromName", new DataManagerParameter(DataManagerParameterType.String, EMailListener.FromName));
            dataManParams.Add("FromAddress", new DataManagerParameter(DataManagerParameterType.String, EMailListener.FromAddress));
            dataManParams.Add("Active", new DataManagerParameter(DataManagerParameterType.Bit, EMailListener.Active));

            m_DataManager.UpdateSettings(dataManParams);
        }

        /// <summary>
        /// Gets the e-mail listener settings of the given e-mail system. 
        /// </summary>		
        /// <returns>The settings object or null if no settings exist. </returns>
        public IEMailListenerSettings GetEMailListener(EMailSystemType eMailSystem)
        {
            string strEMailSystem = "";
            // Only MAPI and SMTP are mapped; any other enum value reaches GetSettings with
            // strEMailSystem unchanged.
            switch (eMailSystem)
            {
                case EMailSystemType.MAPI:
                    strEMailSystem = "MAPI";
                    break;
                case EMailSystemType.SMTP:
                    strEMailSystem = "SMTP";
                    break;
            }
            DataSet eMailListenerDS = m_DataManager.GetSettings(strEMailSystem);
            IEMailListenerSettings eMailListener = null;
            // When no row matches, the method returns null. A DataSet with no tables makes
            // Tables[0] throw.
            if (eMailListenerDS.Tables[0].Rows.Count > 0)
            {

                eMailListener = new EMailListenerSettings(this);
                // Columns 0 to 7 are cast to string and column 8 to bool. A DBNull in any column
                // throws InvalidCastException, and column 7 is the e-mail system name.
                eMailListener.Init((string)eMailListenerDS.Tables[0].Rows[0][0],
                    (string)eMailListenerDS.Tables[0].Rows[0][1],
                    (string)eMailListenerDS.Tables[0].Rows[0][2],
                    (string)eMailListenerDS.Tables[0].Rows[0][3],
                    (string)eMailListenerDS.Tables[0].Rows[0][4],
                    (string)eMailListenerDS.Tables[0].Rows[0][5],
                    (string)eMailListenerDS.Tables[0].Rows[0][6],
                    (string)eMailListenerDS.Tables[0].Rows[0][7],
                    (bool)eMailListenerDS.Tables[0].Rows[0][8]);
                // Set after Init, so later setter calls mark the object Dirty and Save then calls
                // Update.
                eMailListener._SetPersistanceStatus(PersistanceStatus.Clean);
            }
            return eMailListener;
        }
        public int GetNextId()
        {
            return 0;
        }
        public IBusinessEntity Create()
        {
            return null;
        }
        #endregion

        #region private members
        /// <summary>
        /// Created once in the constructor and shared by Update and GetEMailListener.
        /// </summary>
        private IEMailListenerDataManager m_DataManager;
        private IConfiguration m_Configuration;
        #endregion
    }
}
