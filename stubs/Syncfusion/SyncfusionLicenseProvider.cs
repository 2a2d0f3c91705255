// Stand-in for Syncfusion.Licensing (the registry here serves no Syncfusion.Licensing): it accepts
// no key, so the licence stays unregistered, and says so once.
using System;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
            Console.WriteLine("Syncfusion: licence not registered (this stand-in accepts no key).");
        }
    }
}
