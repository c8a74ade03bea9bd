/*
 * Base exception for codec errors; the presentation and protocol codec exceptions derive from it
 * and can chain an inner cause.
 */
using System;

namespace Codec
{
    class CodecException : System.Exception
    {
        public CodecException(String message) : base(message)
        {
        }

        public CodecException(String message, System.Exception inner)
            : base(message, inner)
        {
        }
    }
}
