/*
 * Declares two exception types for OTDS problems, one for when OTDS is not present and one for a
 * failed OTDS authentication, each with the usual three constructors that pass their arguments to
 * Exception.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Serialization.Json;

namespace CALNERO
{
    /// <summary>
    /// Exception thrown when OTDS is not present
    /// </summary>
    public class OtRestNoOtdsException : Exception
    {
        public OtRestNoOtdsException()
        { }
        
        public OtRestNoOtdsException(string message): base(message)
        { }

        /// <summary>
        /// Passes the causing exception to the base class, where it becomes InnerException.
        /// </summary>
        public OtRestNoOtdsException(string message, Exception inner): base(message, inner)
        { }

    }


    /// <summary>
    /// Exception thrown when OTDS authentication fails
    /// </summary>
    public class OtdsAuthenticationFailedException : Exception
    {
        public OtdsAuthenticationFailedException()
        { }
        
        public OtdsAuthenticationFailedException(string message): base(message)
        { }

        /// <summary>
        /// The wrapped exception is kept as InnerException, as above.
        /// </summary>
        public OtdsAuthenticationFailedException(string message, Exception inner): base(message, inner)
        { }

    }
}
