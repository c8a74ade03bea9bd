/*
 * Codec error for the protocol layer; its inner cause must itself be a CodecException.
 */
using System;

namespace Protocol
{
    class RuntimeCodecException : Codec.CodecException
    {
        public RuntimeCodecException(String message) : base(message)
        {
        }

        public RuntimeCodecException(String message, Codec.CodecException inner) : base(message, inner)
        { }
    }
}
