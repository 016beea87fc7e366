using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Deployment.Application;
using NetworkStateManagement;
using NetworkStateManagement.Screens;

namespace NetworkStateManagement
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            FCOptionsLocation.FILE_LOCATION = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "AlleNor/Influence/");
            using (NetworkStateManagementGame game = new NetworkStateManagementGame())
            {
                game.Run();
            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string versionNumber = ApplicationDeployment.IsNetworkDeployed ? ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString() : "unknown";
            try
            {
                NetworkCredential bfgCred = new NetworkCredential("errors@crashreports.example", "SMTP_PASSWORD");
                SmtpClient bfgClient = new SmtpClient("mail.crashreports.example");
                bfgClient.UseDefaultCredentials = false;
                bfgClient.Credentials = bfgCred;

                MailMessage bfgMessage = new MailMessage("errors@crashreports.example", "developer@crashreports.example", "Influence has encountered an error!", versionNumber + '\n' + e.ExceptionObject.ToString());
                bfgClient.Send(bfgMessage);
            }
            catch (Exception smtpError)
            {
                //write out crashlog
                int number = 0;
                while (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "InfluenceError" + number + ".txt"))) { ++number; }
                File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "InfluenceError" + number + ".txt"), "Please send this file to support@studio.example\n\n" + e.ExceptionObject.ToString());
                File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "InfluenceMailError" + number + ".txt"), "Please send this file to support@studio.example\n\n" + smtpError.ToString());
            }
        }
    }

#endif
}
