using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace melrorio.Acad
{
    public class xx_AdsCodes
    {
        /// <summary>
        /// Only success is positive. Every failure code is negative.
        /// </summary>
        public const int RTNORM = 5100;		// Successful return code
        public const int RTERROR = -5001;	// General Error
        public const int RTCAN = -5002;		// User cancelled
        public const int RTREJ = -5003;		// Entity did not pass filter
        public const int RTFAIL = -5004;	// Entity was not created
        public const int RTKWORD = -5005;	// Input value is a keyword
        /// <summary>
        /// -5006 and -5007 are not defined here.
        /// </summary>
        public const int RTINPUTTRUNCATED = -5008;	// Input value exceed max length
    }
}
