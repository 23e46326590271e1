/*
 * Pairs a publisher, with which subscribers register, with the callback through which a subscriber
 * receives an exception.
 */
namespace Quariza.Utils
{
    public interface IExceptionPublisher
    {
        void RegisterSubscriber(IExceptionSubscriber subscriber);
        void FireOnError();
    }

    public interface IExceptionSubscriber
    {
        void OnError(System.Exception exception);
    }
}
