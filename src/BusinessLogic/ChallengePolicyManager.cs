/*
 * Reads and writes the one challenge policy record through a policy data manager that
 * DataManagerFactory creates for the ChallengePolicy type. Update turns an IChallengePolicy into
 * named, typed parameters and passes them to the data manager in one call. GetChallengePolicy does
 * the reverse. It reads the first row of the first table of the returned DataSet and fills a new
 * ChallengePolicy by column position. The new ChallengePolicy receives this manager, and its
 * status is set to Clean once its values are loaded.
 */
using System;
using System.Data;
using Quariza.UAMS.DataAccess;
using Quariza.UAMS;
using Quariza.Utils;

namespace Quariza.UAMS.BusinessLogic
{
	/// <summary>
	/// ChallengePolicyManager manages information about Challenge Policy
	/// The system has only one Challenge Policy
	/// </summary>			
	public class ChallengePolicyManager : IChallengePolicyManager, IBusinessEntityFactory
	{
		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="configuration">The configuration of the system.</param>		
		public ChallengePolicyManager(IConfiguration configuration)
		{   
			DataManagerFactory dataManFactory = new DataManagerFactory(configuration);
			// The cast expects the factory to return an IPolicyDataManager for
			// DataManagerType.ChallengePolicy; any other object makes the constructor throw
			// InvalidCastException.
			m_DataManager = (IPolicyDataManager)dataManFactory.CreateDataManager(DataManagerType.ChallengePolicy);
			m_Configuration = configuration;		
		}
			
		#endregion
		
		#region Public API method implemintation
		/// <summary>
		/// Updates the Challenge Policy according to information in the 'challengePolicy' object.
		/// </summary>
		/// <param name="challengePolicy">An object of the ChallengePolicy' containing the new details.</param> 
		public void Update(IChallengePolicy challengePolicy)
		{	
			// Each parameter name is the key the data manager matches, and the parameter type
			// (Bit, Int or DateTime) sets how the value is passed.
			IDataManagerParameters dataManParams = new DataManagerParameters();           

			dataManParams.Add("UserChoosesQuestions",new DataManagerParameter(DataManagerParameterType.Bit, challengePolicy.UserChoosesQuestions));			  
			dataManParams.Add("NumberOfQuestions",new DataManagerParameter(DataManagerParameterType.Int, challengePolicy.NumberOfQuestions));			  
			dataManParams.Add("LimitNumberOfChallenges",new DataManagerParameter(DataManagerParameterType.Bit, challengePolicy.LimitNumberOfChallenges));			  
			dataManParams.Add("MaxNumberOfChallenges",new DataManagerParameter(DataManagerParameterType.Int, challengePolicy.MaxNumberOfChallenges));	  
			// The ChallengeTimeInterval property is stored under the name "TimeInterval".
			dataManParams.Add("TimeInterval",new DataManagerParameter(DataManagerParameterType.Int, challengePolicy.ChallengeTimeInterval));	  
			dataManParams.Add("LockOutPeriod",new DataManagerParameter(DataManagerParameterType.Int, challengePolicy.LockOutPeriod));	  
			dataManParams.Add("QuestionOptionsUpdated",new DataManagerParameter(DataManagerParameterType.Bit, challengePolicy.QuestionOptionsUpdated));	  
			// The update date is not read from challengePolicy. Each call stamps the current time
			// converted to UTC, so every Update moves it, even when QuestionOptionsUpdated is
			// false.
			dataManParams.Add("QuestionOptionsLastUpdateDate",new DataManagerParameter(DataManagerParameterType.DateTime, DateTime.Now.ToUniversalTime()));	  			

			m_DataManager.Update(dataManParams);
		}
		
		/// <summary>
		/// Gets challenge policy of organization. 
		/// </summary>		
		/// <returns>Challenge policy or null if not exists. </returns>
		public IChallengePolicy GetChallengePolicy()
		{	
			DataSet dsPolicy = m_DataManager.GetPolicy();
			IChallengePolicy policy = null;
			// Only the first table is read. An empty table gives null, but a DataSet with no
			// tables makes Tables[0] throw.
			if(dsPolicy.Tables[0].Rows.Count > 0)
			{
				policy = new ChallengePolicy(this);	
				// The columns are read by position 0 to 6 as bool, int, bool, int, int, int,
				// DateTime. These casts unbox, so DBNull or any other stored type in a column
				// throws InvalidCastException.
				policy.Init((bool)dsPolicy.Tables[0].Rows[0][0],
					(int)dsPolicy.Tables[0].Rows[0][1],
					(bool)dsPolicy.Tables[0].Rows[0][2],
					(int)dsPolicy.Tables[0].Rows[0][3],
					(int)dsPolicy.Tables[0].Rows[0][4],
					(int)dsPolicy.Tables[0].Rows[0][5],
					(DateTime)dsPolicy.Tables[0].Rows[0][6]);
				// The status is set only after Init has filled the values.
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
		/// <summary>
		/// Created once in the constructor and used by both Update and GetChallengePolicy.
		/// </summary>
		private IPolicyDataManager m_DataManager;
		private IConfiguration m_Configuration;
		#endregion
	}
}
