// Engine stand-in: UnityEngine.SocialPlatforms.ILocalUser.
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// The engine's interface also has friends and LoadFriends, absent here.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        bool underage { get; }
        void Authenticate(Action<bool> callback);
    }
}
