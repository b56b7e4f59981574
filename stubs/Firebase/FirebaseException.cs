// Stand-in for Firebase's Firebase.FirebaseException (Firebase SDK not available here): an exception carrying an error code.
using System;

namespace Firebase
{
    public class FirebaseException : Exception
    {
        public int ErrorCode { get; private set; }

        public FirebaseException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
    }
}
