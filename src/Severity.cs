/*
 * Three severity levels, ordered from information up to error.
 */
namespace Lordetro.Em2s.Configuration.Services
{
    public enum Severity
    {
        Information, 
        Warning,
        Error
    }
}
