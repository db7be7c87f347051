// Stand-in for the HP Quality Center integration (AAHPQCIntegration, QCCredentials,
// FrmHPQCTrapper): there is no Quality Center server to push run results to, so nothing is sent.
using System.Collections.Generic;

namespace TA.AATMSIntegration.AAHPQCIntegration
{
    public enum QCCredentials
    {
        HostName,
        Port,
        Username,
        Password
    }

    public class AAHPQCIntegration
    {
        public Dictionary<string, string> Credentials = new Dictionary<string, string>();
        public string LinkedTestPath;
        public string LinkedTestSetPath;

        public void ValidateHPQCSettings(string domainName, string projectName)
        {
        }
    }

    /// <summary>
    /// Uploads a test log to the linked Quality Center test.
    /// </summary>
    public class FrmHPQCTrapper
    {
        public AAHPQCIntegration hpqc;
        public string TestLogFile;

        public void Show()
        {
        }

        public void Dispose()
        {
        }
    }
}
