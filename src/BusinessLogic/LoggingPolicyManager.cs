using System;
using System.Data;
using Quariza.UAMS.DataAccess;
using Quariza.UAMS;
using Quariza.Utils;

namespace Quariza.UAMS.BusinessLogic
{
	/// <summary>
	/// LoggingPolicyManager manages information about the Logging Policy
	/// The system has only one Logging Policy
	/// </summary>			
	public class LoggingPolicyManager : ILoggingPolicyManager, IBusinessEntityFactory
	{
		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="configuration">The configuration of the system.</param>		
		public LoggingPolicyManager(IConfiguration configuration)
		{   
			DataManagerFactory dataManFactory = new DataManagerFactory(configuration);
			m_DataManager = (IPolicyDataManager)dataManFactory.CreateDataManager(DataManagerType.LoggingPolicy);
			m_Configuration = configuration;		
		}
			
		#endregion
		
		#region Public API method implemintation
		/// <summary>
		/// Updates the Logging Policy according to information in the 'loggingPolicy' object.
		/// </summary>
		/// <param name="loggingPolicy">An object of the LoggingPolicy containing the new details.</param> 
		public void Update(ILoggingPolicy loggingPolicy)
		{	
			IDataManagerParameters dataManParams = new DataManagerParameters();           

			dataManParams.Add("LoggingLevel",new DataManagerParameter(DataManagerParameterType.Int, (int)loggingPolicy.LoggingLevelSetting));
			dataManParams.Add("LogFile",new DataManagerParameter(DataManagerParameterType.String, loggingPolicy.LogFile));

			m_DataManager.Update(dataManParams);
		}
		
		/// <summary>
		/// Gets logging policy of organization. 
		/// </summary>		
		/// <returns>Logging policy or null if not exists. </returns>
		public ILoggingPolicy GetLoggingPolicy()
		{	
			DataSet dsPolicy = m_DataManager.GetPolicy();
			ILoggingPolicy policy = null;
			if(dsPolicy.Tables[0].Rows.Count > 0)
			{
				policy = new LoggingPolicy(this);	
				policy.Init((LoggingLevel)(int)dsPolicy.Tables[0].Rows[0][0],
					(string)dsPolicy.Tables[0].Rows[0][1]);
				policy._SetPersistanceStatus(PersistanceStatus.Clean);						
			}
			return policy;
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
		private IPolicyDataManager m_DataManager;
		private IConfiguration m_Configuration;
		#endregion
	}
}
