/*
 * Base for persisted business entities that carry an integer Id and a configuration; Id is -1
 * unless the factory constructor draws one from GetNextId.
 */
using Quariza.Utils;

namespace Quariza.UAMS
{
	public class BasePersistableBusinessEntity : BasePersistable, IBusinessEntity
	{	
		public BasePersistableBusinessEntity():base()
		{
			m_Id = -1;
            m_Configuration = null;
		}

        public BasePersistableBusinessEntity(IConfiguration configuration)
            : base()
        {
            m_Id = -1;
            m_Configuration = configuration;
        }

        /// <summary>
        /// This constructor calls base() implicitly, so the status still starts Invalid.
        /// </summary>
        public BasePersistableBusinessEntity(IConfiguration configuration,IBusinessEntityFactory factory)
        {
            m_Id = factory.GetNextId();
            m_Configuration = configuration;
        }

		public int Id
		{
			get
			{				
				return m_Id;
			}
		}

		protected int m_Id;
		protected IBusinessEntityFactory m_Factory;
		protected IConfiguration m_Configuration;
	}
}
