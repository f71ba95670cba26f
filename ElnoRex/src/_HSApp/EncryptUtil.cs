using System;
using System.Security.Cryptography;

namespace _HSApp
{
    public static class EncryptUtil
    {
        /// <summary>
        /// Left unset here; callers get a null delegate until the platform assigns a hash
        /// implementation.
        /// </summary>
        public static Func<string, byte[]> ComputeSHA256Hash { get; set; }
    }
}
