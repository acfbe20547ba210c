// Stand-in for melrorio's licence server check. It always refuses: no licence server can be
// reached from here, so no product or version is ever authorised.

namespace melrorio
{
    public static class xx_WebAuthorisation
    {
        /// <summary>
        /// Asks the licence server whether the product key and version are licensed. The server
        /// refuses: always false.
        /// </summary>
        public static bool Validate(int keyCode, string version)
        {
            return false;
        }
    }
}
