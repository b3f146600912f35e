/*
 * Concrete LibraryException with the three standard exception constructors, each of which passes
 * its arguments unchanged to the base.
 */
namespace Jallalio.CarWars.Exceptions
{
    public class BuildException : LibraryException
    {
        public BuildException()
            : base()
        {

        }
        public BuildException(string message)
            : base(message)
        {
        }

        public BuildException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
