/*
 * Two exception types with no members of their own, so callers tell version failures from type
 * failures only by catching the specific class; each constructor passes straight to
 * System.Exception.
 */
using System;
using System.Linq;

namespace ZMouseConfig
{
    /// <summary>
    /// Serializable works with the protected constructor below, which lets the base class rebuild
    /// the message and inner exception from stored data.
    /// </summary>
    [Serializable()]
    public class UserConfigVersionException : System.Exception
    {
        public UserConfigVersionException() : base() { }
        public UserConfigVersionException(string message) : base(message) { }
        /// <summary>
        /// The inner exception becomes InnerException, keeping the underlying cause when a
        /// lower-level failure is wrapped.
        /// </summary>
        public UserConfigVersionException(string message, System.Exception inner) : base(message, inner) { }

        // A constructor is needed for serialization when an
        // exception propagates from a remoting server to the client.  
        protected UserConfigVersionException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable()]
    public class UserConfigTypeException : System.Exception
    {
        /// <summary>
        /// Without a message, System.Exception supplies its default text.
        /// </summary>
        public UserConfigTypeException() : base() { }
        public UserConfigTypeException(string message) : base(message) { }
        public UserConfigTypeException(string message, System.Exception inner) : base(message, inner) { }

        // A constructor is needed for serialization when an
        // exception propagates from a remoting server to the client.  
        protected UserConfigTypeException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
