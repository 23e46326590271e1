using System;
using System.Data;
using Quariza.UAMS.DataAccess;
using Quariza.UAMS;
using Quariza.Utils;

namespace Quariza.UAMS.BusinessLogic
{
	/// <summary>
	/// PasswordResetUsagePolicyManager manages information about the Password Reset Usage Policy
	/// The system has only one Password Reset Usage Policy
	/// </summary>			
	public class PasswordResetUsagePolicyManager : IPasswordResetUsagePolicyManager, IBusinessEntityFactory
	{
		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="configuration">The configuration of the system.</param>		
		public PasswordResetUsagePolicyManager(IConfiguration configuration)
		{   
			DataManagerFactory dataManFactory = new DataManagerFactory(configuration);
			m_DataManager = (IPolicyDataManager)dataManFactory.CreateDataManager(DataManagerType.PasswordResetUsagePolicy);
			m_Configuration = configuration;		
		}
			
		#endregion
		
		#region Public API method implemintation
		/// <summary>
		/// Updates the Password Reset Usage Policy according to information in the 'passwordResetUsagePolicy' object.
		/// </summary>
		/// <param name="passwordResetUsagePolicy">An object of the PasswordResetUsagePolicy containing the new details.</param> 
		public void Update(IPasswordResetUsagePolicy passwordResetUsagePolicy)
		{	
			IDataManagerParameters dataManParams = new DataManagerParameters();           

			dataManParams.Add("MaxNumberOfResets",new DataManagerParameter(DataManagerParameterType.Int, passwordResetUsagePolicy.MaxNumberOfResets));
			dataManParams.Add("TimeInterval",new DataManagerParameter(DataManagerParameterType.Int, passwordResetUsagePolicy.UsageTimeInterval));
			dataManParams.Add("LockOutPeriod",new DataManagerParameter(DataManagerParameterType.Int, passwordResetUsagePolicy.LockOutPeriod));

			m_DataManager.Update(dataManParams);
		}
		
		/// <summary>
		/// Gets password reset usage policy of organization. 
		/// </summary>		
		/// <returns>Password reset usage policy or null if not exists. </returns>
		public IPasswordResetUsagePolicy GetPasswordResetUsagePolicy()
		{	
			DataSet dsPolicy = m_DataManager.GetPolicy();
			IPasswordResetUsagePolicy policy = null;
			if(dsPolicy.Tables[0].Rows.Count > 0)
			{
				policy = new PasswordResetUsagePolicy(this);	
				policy.Init((int)dsPolicy.Tables[0].Rows[0][0],
					(int)dsPolicy.Tables[0].Rows[0][1],
					(int)dsPolicy.Tables[0].Rows[0][2]);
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
