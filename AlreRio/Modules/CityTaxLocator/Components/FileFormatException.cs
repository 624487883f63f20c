/*
 * Exception for input that fails a format check; its Message always returns the localized
 * InvalidFormat resource string.
 */
using System;
using System.Runtime.Serialization;

namespace AlreRio.Modules.CityTaxLocator.Components
{
    public class FileFormatException : Exception
    {
        public override string Message
        {
            get
            {
                // Any constructor message is passed to the base but is never returned here.
                return AlreRio.Modules.Resource.Strings.InvalidFormat;
            }
        }

        public FileFormatException()
        { }

        public FileFormatException(string message) : base(message)
        { }

        public FileFormatException(string message, Exception innerException) : base(message, innerException)
        { }

        protected FileFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
