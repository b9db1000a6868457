/*
 * Base for authentication helpers; it gives each subclass read access to the TokenController held
 * by the AuthenticationManager passed in.
 */
namespace ALLATRO.Sdk.Services.Authentication
{
    public abstract class AuthenticationHelper
    {
        private AuthenticationManager manager;

        public AuthenticationHelper(AuthenticationManager manager)
        {
            this.manager = manager;
        }

        protected TokenController tokenController
        {
            get { return manager.tokenController; }
        }
    }
}
