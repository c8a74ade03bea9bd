/*
 * Codec error raised by presentation decoding, such as a text frame with an impossible length; its
 * inner cause must itself be a CodecException.
 */
using System;

namespace Presentation
{
    class PresentationCodecException : Codec.CodecException
    {
        public PresentationCodecException(String message) : base(message)
        {
        }

        public PresentationCodecException(String message, Codec.CodecException inner) : base(message, inner)
        {
        }
    }
}
