// Stand-in for ClickOnce's System.Deployment.Application.ApplicationDeployment, which .NET 10 does
// not have. This game is never network-deployed here.
using System;

namespace System.Deployment.Application
{
    public class ApplicationDeployment
    {
        public static bool IsNetworkDeployed { get { return false; } }

        public static ApplicationDeployment CurrentDeployment
        {
            get { throw new InvalidOperationException("The application is not network deployed."); }
        }

        public Version CurrentVersion { get; private set; }
    }
}
