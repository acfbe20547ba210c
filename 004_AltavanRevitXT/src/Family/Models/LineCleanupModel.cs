/*
 * Holds a line style's name and element id, and tests whether that style can be deleted.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.RevitXT.Library.Extensions;
using System.Reflection;

namespace Altavan.RevitXT.Family.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class LineCleanupModel
    {
        public const string NAME_PROPERTY = "Name";

        public string Name { get; set; }
        public ElementId RvtId { get; set; }

        public LineCleanupModel()
        { }

        /// <summary>
        /// Tries to delete the element inside a sub-transaction and rolls it back in every case, so
        /// the document ends unchanged. Any exception from the delete counts as read-only.
        /// </summary>
        public bool IsReadOnly(Document doc)
        {
            bool IsReadOnly = false;
            using (RevitXT.Library.MySubTransaction t = new RevitXT.Library.MySubTransaction(doc))
            {
                t.Start("Is Line Style Read Only");
                try
                {
                    doc.DeleteElement(this.RvtId);
                }
                catch (Exception)
                {
                    IsReadOnly = true;
                }
                t.RollBack();
            }
            return IsReadOnly;
        }
    }
}
