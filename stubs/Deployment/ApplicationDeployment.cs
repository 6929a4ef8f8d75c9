// Stand-in for the ClickOnce ApplicationDeployment, which Mono lacks. The program here never runs
// from a ClickOnce install, so there is no current deployment.
using System;

namespace System.Deployment.Application
{
    /// <summary>
    /// The ClickOnce deployment the program was started from.
    /// </summary>
    public sealed class ApplicationDeployment
    {
        private ApplicationDeployment()
        {
        }

        /// <summary>
        /// Throws InvalidDeploymentException, as outside a ClickOnce install.
        /// </summary>
        public static ApplicationDeployment CurrentDeployment
        {
            get { throw new InvalidDeploymentException("Application identity is not set."); }
        }

        /// <summary>
        /// True on the first run after an install or update.
        /// </summary>
        public bool IsFirstRun
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Thrown when the program is not a ClickOnce deployment.
    /// </summary>
    public class InvalidDeploymentException : SystemException
    {
        public InvalidDeploymentException(string message) : base(message)
        {
        }
    }
}
