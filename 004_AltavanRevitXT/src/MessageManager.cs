/*
 * Holds one static StringBuilder for gathering message text; the property can read it or replace
 * it outright.
 */
using System.Text;
using Altavan.Library.Qr;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Altavan.RevitXT
{
    static class MessageManager
    {
        private static StringBuilder m_messageBuff = new StringBuilder();

        public static StringBuilder MessageBuff
        {
            get => m_messageBuff;
            set => m_messageBuff = value;
        }
    }
}
