/*
 * Empty base class from which the report types here derive.
 */
namespace Jalmeria.EventReport
{
    public abstract class AbstractReport
    {
    }
}
