// Stand-in for the Kobi licensing library: Licenca always refuses. There is no licence status, no demo period
// and no activation, whatever key, file, server or module is given.
using System;

namespace Kobi.Licensing
{
    public class Licenca
    {
        public string Url { get; set; }
        public string Path { get; set; }
        public bool IsDemoLicense => false;

        public bool Status(string validationKey, string demoKey) => false;

        public bool CheckDemo(string validationKey, string demoKey, out int days, out int demoDaysLeft)
        {
            days = 0;
            demoDaysLeft = 0;
            return false;
        }

        public bool TryActivateLic(string licenseFile, string validationKey, string demoKey, int moduleId) => false;

        public void ShowLicensingDialog(string licenseFile, string validationKey, string demoKey, int moduleId) => ShowLicensingDialog(validationKey, demoKey, moduleId);

        public void ShowLicensingDialog(string validationKey, string demoKey, int moduleId)
        {
            Console.WriteLine("Licensing: no licence service is available; module " + moduleId + " stays unlicensed.");
        }
    }
}
