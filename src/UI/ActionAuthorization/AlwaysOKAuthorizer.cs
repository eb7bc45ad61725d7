/*
 * Authorizer that invokes its action on every request, with no check.
 */
namespace Jalmeria.UI.ActionAuthorization
{
    public class AlwaysOKAuthorizer : ActionAuthorizer
    {
        public override void DoActionIfAuthorized()
        {
            action.Invoke();
        }
    }
}
