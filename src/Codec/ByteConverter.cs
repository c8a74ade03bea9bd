using System;

namespace Codec
{
    /// <summary>
    /// Turns a wire byte into the enum value it stands for; a byte with no named value gives an
    /// unnamed one.
    /// </summary>
    class ByteConverter<T> where T : struct
    {
        public static T FromByte( byte value )
        {
            return (T)Enum.ToObject( typeof( T ), value );
        }
    }
}
