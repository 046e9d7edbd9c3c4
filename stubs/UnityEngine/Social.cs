// Stands in for the engine's Social API: the active social platform and its local user.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// The engine's own local platform until another (Play Games) is activated.
        /// </summary>
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    internal class LocalPlatform : ISocialPlatform
    {
        private readonly LocalUser user = new LocalUser();

        public ILocalUser localUser
        {
            get { return user; }
        }
    }

    /// <summary>
    /// The player on this machine: signing in always succeeds.
    /// </summary>
    internal class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }
}
