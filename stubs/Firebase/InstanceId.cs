// Stand-in for Firebase Instance ID: not Firebase, a plain stand-in. The token is random, once a run.
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Firebase.InstanceId
{
    public sealed class FirebaseInstanceId
    {
        private string _token;

        private FirebaseInstanceId()
        {
        }

        public static FirebaseInstanceId DefaultInstance { get; } = new FirebaseInstanceId();

        public Task<string> GetTokenAsync()
        {
            _token ??= Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            return Task.FromResult(_token);
        }
    }
}
