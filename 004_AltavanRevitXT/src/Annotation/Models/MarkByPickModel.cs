/*
 * Wraps an element for renumbering by pick. The RenumberMethodT given at construction decides
 * which built-in parameter is read into Mark and later written by SetMark: the viewport detail
 * number, the room number, the grid text, or the model Mark. GetTmpMark supplies the value to use
 * as a temporary mark. It returns a new GUID string for grids and viewports, and the current Mark
 * for the other two methods.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;
using System;
using System.Reflection;

namespace Altavan.RevitXT.Annotation.Models
{
    /// <summary>
    /// What a renumbering by pick writes: the Mark, a room's number, a grid's name or a viewport's
    /// detail number.
    /// </summary>
    internal enum RenumberMethodT
    {
        Mark,
        Number,
        Grid,
        Viewport
    }

    /// <summary>
    /// Store settings for UI, which then can be dumped to Json in StringExtension
    /// Please refer to http://www.newtonsoft.com/json/help/html/T_Newtonsoft_Json_JsonObjectAttribute.htm
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class MarkByPickModel
    {
        public const string NAME_PROPERTY = "Name";
        public const string MARK_PROPERTY = "Mark";
        public const string LEVEL_PROPERTY = "Level";

        public const string DESCRIPTION_PROPERTY = "Description";

        public const string PATH_NAME_PROPERTY = "PathName";
        public const string FILE_NAME_PROPERTY = "FileName";

        public Element RvtElement { get; set; }
        public ElementId Id { get; set; }

        public string Name { get; set; }

        public string Mark { get; set; }

        public string Level { get; set; }

        public string Description { get { return string.Format("{0} {1}", Mark, Name); } }

        public string PathName { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Instances built with the parameterless constructor keep the enum default, which is Mark,
        /// so they read and write ALL_MODEL_MARK.
        /// </summary>
        private RenumberMethodT _renumberModel;
        public MarkByPickModel(Element element, RenumberMethodT renumberModel)
        {
            _renumberModel = renumberModel;
            RvtElement = element;

            Id = RvtElement.Id;

            PathName = RvtElement.Document.PathName;
            FileName = System.IO.Path.GetFileName(PathName);

            // Number and Grid share one outer branch and are split inside it; the same branching
            // is repeated in SetMark so that reading and writing use the same parameter.
            if (_renumberModel == RenumberMethodT.Number || _renumberModel == RenumberMethodT.Grid)
            {
                if (_renumberModel == RenumberMethodT.Grid)
                {
                    Mark = RvtElement.ParseParameter(BuiltInParameter.DATUM_TEXT, string.Empty);
                }
                else
                {
                    Mark = RvtElement.ParseParameter(BuiltInParameter.ROOM_NUMBER, string.Empty);
                }
            }
            else
            if (_renumberModel == RenumberMethodT.Viewport)
            {
                Mark = RvtElement.ParseParameter(BuiltInParameter.VIEWPORT_DETAIL_NUMBER, string.Empty);
            }
            else
            {
                Mark = RvtElement.ParseParameter(BuiltInParameter.ALL_MODEL_MARK, string.Empty);
            }
        }

        public MarkByPickModel()
        {

        }

        /// <summary>
        /// Updates the cached Mark first, so GetTmpMark returns the new value for Mark and Number
        /// methods. It then writes the matching parameter and asks the element's document to
        /// refresh its graphics.
        /// </summary>
        public void SetMark(string mark)
        {
            Mark = mark;

            if (_renumberModel == RenumberMethodT.Number || _renumberModel == RenumberMethodT.Grid)
            {
                if (_renumberModel == RenumberMethodT.Grid)
                {
                    RvtElement.SetParameter(BuiltInParameter.DATUM_TEXT, Mark);
                }
                else
                {
                    RvtElement.SetParameter(BuiltInParameter.ROOM_NUMBER, Mark);
                }
            }
            else
            if (_renumberModel == RenumberMethodT.Viewport)
            {
                RvtElement.SetParameter(BuiltInParameter.VIEWPORT_DETAIL_NUMBER, Mark);
            }
            else
            {
                RvtElement.SetParameter(BuiltInParameter.ALL_MODEL_MARK, Mark);
            }

            RvtElement.UpdateGraphics(RvtElement.Document);
        }

        /// <summary>
        /// Each call for a grid or viewport returns a different GUID, so two calls never produce
        /// the same temporary value.
        /// </summary>
        internal string GetTmpMark()
        {
            if (_renumberModel == RenumberMethodT.Grid || _renumberModel == RenumberMethodT.Viewport)
            {
                return Guid.NewGuid().ToString();
            }
            else
            {
                return this.Mark;
            }
        }
    }
}
