/*
 * Holds an answer as plain text but exposes only a mask of equal length. Init loads the answer by
 * decrypting a stored value, and the Text setter marks the owning question answer Dirty.
 */
using System.Runtime.CompilerServices;

namespace Quariza.UAMS.BusinessLogic
{
    public class Answer : IAnswer
    {
        public Answer()
        {
            m_MaskCharacter = "*";
            m_Parent = null;
        }

        public string Text
        {
            get
            {
                return m_Mask;
            }
            set
            {
                // Writing back the mask read from Text, or the same text, is ignored, so returning
                // the mask unchanged does not overwrite the answer.
                if (string.Compare(value, m_Text) != 0 && string.Compare(value, m_Mask) != 0)
                {
                    m_Text = value;
                    SetMask();

                    if (m_Parent != null)
                    {
                        m_Parent._SetPersistanceStatus(PersistanceStatus.Dirty);
                    }
                }
            }
        }

        public void Init(string text)
        {
            AnswerSecurity security = new AnswerSecurity();
            m_Text = security.Decrypt(text);
            SetMask();
        }

        public void _SetParent(IQuestionAnswer parent)
        {
            m_Parent = parent;
        }

        /// <summary>
        /// One mask character per text character, so "abc" gives "***".
        /// </summary>
        private void SetMask()
        {
            m_Mask = "";
            for (int i = 0; i < m_Text.Length; i++)
            {
                m_Mask += m_MaskCharacter;
            }
        }

        internal string _GetText()
        {
            return m_Text;
        }

        private string m_Text;
        private string m_MaskCharacter;
        private string m_Mask;
        private IQuestionAnswer m_Parent; // private back reference 
    }
}
