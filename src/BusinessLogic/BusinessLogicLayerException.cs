/*
 * Exception raised by the business layer that carries a BLLErrorCode, survives serialization, and
 * can notify subscribers registered for the whole class. ClassRegisterSubscriber fills a static
 * list shared by every instance, and FireOnError calls OnError on each entry in registration
 * order.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Quariza.Utils;

namespace Quariza.UAMS.BusinessLogic
{
    [Serializable()]
    public class BusinessLogicLayerException : ApplicationException, IExceptionPublisher
    {
        public BusinessLogicLayerException(BLLErrorCode errorCode)
        {
            m_ErrorCode = errorCode;
        }

        /// <summary>
        /// The message is empty; the cause is kept as InnerException.
        /// </summary>
        public BusinessLogicLayerException(BLLErrorCode errorCode, Exception exception)
            : base("", exception)
        {
            m_ErrorCode = errorCode;
        }

        // Required for exception serialization
        public BusinessLogicLayerException(SerializationInfo information, StreamingContext context)
            : base(information, context)
        {
            // Reads the code back under the same key that GetObjectData writes, so the two names
            // must stay equal.
            m_ErrorCode = (BLLErrorCode)information.GetInt32("m_ErrorCode");
        }

        // Required for exception serialization
        public override void GetObjectData(SerializationInfo information, StreamingContext context)
        {
            base.GetObjectData(information, context);
            information.AddValue("m_ErrorCode", m_ErrorCode);
        }

        public long ErrorCode
        {
            get
            {
                // Returns the enum's integer value widened to long.
                return (int)m_ErrorCode;
            }
        }

        #region IExceptionPublisher Members

        /// <summary>
        /// Has no body; only ClassRegisterSubscriber adds listeners.
        /// </summary>
        public void RegisterSubscriber(IExceptionSubscriber subscriber)
        {
        }

        public static void ClassRegisterSubscriber(IExceptionSubscriber subscriber)
        {
            // ArrayList keeps duplicates, so a subscriber added twice is called twice per
            // FireOnError.
            sm_Listeners.Add(subscriber);
        }

        public override string ToString()
        {
            return base.ToString();
        }

        public void FireOnError()
        {
            foreach (object subscriber in sm_Listeners)
            {
                IExceptionSubscriber listener = (IExceptionSubscriber)subscriber;
                listener.OnError(this);
            }
        }

        #endregion

        #region Private Members

        private BLLErrorCode m_ErrorCode;
        static private ArrayList sm_Listeners = new ArrayList();

        #endregion
    }
}
