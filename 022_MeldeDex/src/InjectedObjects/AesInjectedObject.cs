/*
 * Holds a key and IV pair and releases it only to callers that pass the token stored in the
 * AesToken setting; the parameterless Get always throws. Clone makes a new holder over the same
 * two arrays.
 */
using System;
using CalreTec.Actions;
using MeldeDex.Properties;

namespace MeldeDex.InjectedObjects
{
    class AesInjectedObject : IInjectedObject
    {
        private readonly string _token = Settings.Default.AesToken;
        private readonly Tuple<byte[], byte[]> _aes;
        private readonly byte[] _iv;
        private readonly byte[] _key;

        public AesInjectedObject(byte[] key, byte[] iv)
        {
            _key = key;
            _iv = iv;

            // The tuple keeps the caller's arrays, not copies, so later changes to them show
            // through Get.
            _aes = new Tuple<byte[], byte[]>(_key, _iv);
        }

        public object Get()
        {
            throw new UnauthorizedAccessException("Please provide matched token");
        }

        public object Get(string token)
        {
            if (token != _token)
            {
                throw new UnauthorizedAccessException("Mismatch token");
            }

            return _aes;
        }

        public object Clone()
        {
            return new AesInjectedObject(_key, _iv);
        }
    }
}
