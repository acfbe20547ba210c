// Stand-in for melrorio's hardware key check (a protection dongle). It always refuses: no key is
// present on this machine, so no lock or key check ever passes.

namespace melrorio.Interop
{
    public static class SoftwareProtection
    {
        /// <summary>
        /// Whether the hardware lock holds the program number. No key is present: always false.
        /// </summary>
        public static bool IsLockOk(int programNumber)
        {
            return false;
        }

        /// <summary>
        /// Checks the key for the product; 1 means valid. No key is present: always 0.
        /// </summary>
        public static int IsKeyOk(int keyCode, string product, int licences, int expiry, string assemblyPath)
        {
            return 0;
        }
    }
}
