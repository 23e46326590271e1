/*
 * Holds one question's text, display order and active flag, and tracks whether it has changed
 * since it was loaded. Each property setter marks the entity Dirty only when the value actually
 * changes and the entity is currently Clean, so a New entity stays New. Storing and order lookup
 * go through the IQuestionManager given at construction, so only instances built with a manager
 * can call Insert, Update or SetOrderToLast.
 */
namespace Quariza.UAMS.BusinessLogic
{
	public class Question : BasePersistableBusinessEntity, IQuestion, IBusinessEntity, IPersistable
	{
		private int				m_Order;
		private string			m_Text;
		private bool			m_Active;
		private IQuestionManager m_Manager;

		/// <summary>
		/// Builds a question with no manager; the managers use this when they only need to read
		/// data into the entity.
		/// </summary>
		public Question()
		{
			m_Manager = null;
		}

        public Question(Utils.IConfiguration configuration, IQuestionManager manager)
            : base(configuration)
        {
            m_Manager = manager;
        }
        public Question(Utils.IConfiguration configuration, IBusinessEntityFactory factory, IQuestionManager manager)
            : base(configuration, factory)
        {
            m_Manager = manager;
        }
        /// <summary>
        /// Writes the fields directly instead of going through the setters, so loading data never
        /// changes the persistence status; callers set the status afterwards, for example to Clean.
        /// </summary>
        public void Init(int id, string text, int order, bool active)
        {
            m_Id = id;
            m_Text = text;
            m_Order = order;
            m_Active = active;
        }
        public int Order
        {
            get
            {
                return m_Order;
            }
            set
            {
                if (value != m_Order)
                {
                    m_Order = value;
                    // Only Clean moves to Dirty: a New entity keeps its status so that it is still
                    // inserted rather than updated.
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }
        public string Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                // string.Compare treats two nulls as equal, so assigning the same text, or null
                // over null, leaves the status unchanged.
                if (string.Compare(value, m_Text) != 0)
                {
                    m_Text = value;
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }
        public bool Active
        {
            get
            {
                return m_Active;
            }

            set
            {
                if (value != m_Active)
                {
                    m_Active = value;
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }
        public override void Update()
        {
            m_Manager.Update(this);
        }
        
        public override void Insert()
        {
            m_Manager.Insert(this);
        
        }
        public override string ToString()
        {
            return m_Text;
        }

        /// <summary>
        /// Places the question after the current last one: if the manager reports 4, Order becomes
        /// 5. It writes the field directly, so the status is not marked Dirty.
        /// </summary>
        public void SetOrderToLast()
        {
            m_Order = m_Manager.GetLastQuestionIndex() + 1;
        }
    }
}
