// Stand-in for Plugin.FirebasePushNotification's IFirebasePushNotification: topic subscriptions.
namespace Plugin.FirebasePushNotification
{
    public interface IFirebasePushNotification
    {
        string[] SubscribedTopics { get; }

        void Subscribe(string[] topics);

        void UnsubscribeAll();
    }
}
