/*
 * Abstract root that derives from System.Exception, so one catch of LibraryException covers every
 * derived exception; its constructors forward unchanged to Exception.
 */
namespace Jallalio.CarWars.Exceptions
{
    public abstract class LibraryException : System.Exception
    {
        public LibraryException()
            : base()
        {

        }
        public LibraryException(string message)
            : base(message)
        {
        }

        public LibraryException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
