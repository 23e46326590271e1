/*
 * Tracks an object's persistence state and picks the save action from it: Save calls Insert when
 * New and Update when Dirty. Insert, Update and Delete are empty hooks for subclasses to override,
 * and Remove calls Delete whatever the status.
 */
namespace Quariza.UAMS
{
	/// <summary>
	/// Defines the behaviours of a Persistable object.
	/// </summary>
	public class BasePersistable : IPersistable
	{										
		// constructor
		public BasePersistable()
		{
			m_PersistanceStatus = PersistanceStatus.Invalid;
		}

		// interface implementation

		#region IPersistable implementation
		
		// read only properties

		public PersistanceStatus PersistanceStatus
		{
			get
			{
				return m_PersistanceStatus;
			}
		}

		// methods
		
		public virtual void _SetPersistanceStatus(PersistanceStatus persistanceStatus)
		{
            // Dirty is accepted only from Clean, so a New object stays New and is still inserted;
            // every other status is set unconditionally.
            if (persistanceStatus == PersistanceStatus.Dirty)
            {
                if (m_PersistanceStatus == PersistanceStatus.Clean)
                {
                    m_PersistanceStatus = persistanceStatus;
                }
            }
            else
                m_PersistanceStatus = persistanceStatus;
		}

		public virtual void Save()
		{
			// Save leaves the status unchanged, so moving it on after Insert or Update is up to
			// the hooks or the caller.
			switch ( m_PersistanceStatus )
			{			
				case PersistanceStatus.New: 
				{
					Insert();
					break;
				}
				case PersistanceStatus.Clean: 
				{
					break;
				}
				case PersistanceStatus.Dirty: 
				{
					Update();
					break;
				}
				case PersistanceStatus.Old:
				{
					break;
				}
				default:
				{
					break;
				}
			}
		}

		public virtual void Remove()
		{		
			Delete();
		}

		public virtual void Insert()
		{			
		}
		
		public virtual void Update()
		{			
		}

		public virtual void Delete()
		{			
		}

		#endregion

		protected PersistanceStatus m_PersistanceStatus;
	}
}
