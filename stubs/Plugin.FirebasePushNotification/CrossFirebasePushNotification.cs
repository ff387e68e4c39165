// Stand-in for Plugin.FirebasePushNotification's CrossFirebasePushNotification: topics kept in memory.
using System.Collections.Generic;
using System.Linq;

namespace Plugin.FirebasePushNotification
{
    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; } = new InMemoryPushNotification();

        private class InMemoryPushNotification : IFirebasePushNotification
        {
            private readonly HashSet<string> _topics = new HashSet<string>();

            public string[] SubscribedTopics => _topics.ToArray();

            /// <summary>
            /// Topics stay in this set only, where the plugin also subscribes with Firebase.
            /// </summary>
            public void Subscribe(string[] topics) => _topics.UnionWith(topics);

            public void UnsubscribeAll() => _topics.Clear();
        }
    }
}
