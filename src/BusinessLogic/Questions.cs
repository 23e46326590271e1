/*
 * A plain list of questions that meets the persistence interface with members that do nothing. It
 * always reports Clean, so saving it never stores anything.
 */
using System.Collections;

namespace Quariza.UAMS.BusinessLogic
{
    public class Questions : CollectionBase, IQuestions, IPersistable
    {
        public Questions()
		{
		}
        
        public int Add(IQuestion question)
		{
			return List.Add(question);
		}

        public void Remove(int index)
		{
		}

        public IQuestion this[int index]
		{
			get 
            {
				return (IQuestion)List[index];
			}
		}

        /// <summary>
        /// Always reports Clean whatever its items' status, and the setter ignores the value it is
        /// given.
        /// </summary>
        public PersistanceStatus PersistanceStatus
        {
            get
            {
                return PersistanceStatus.Clean;
            } 
            set
            {
            }
        }
        public void _SetPersistanceStatus(PersistanceStatus persistanceStatus)
        {
        }

        public void Save()
        {
        }

        public void Remove()
        {
        }

        public void Insert()
        {
        }

        public void Update()
        {
        }

        public void Delete()
        {
        }
    }
}
