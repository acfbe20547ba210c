/*
 * Rewrites the text of text notes in upper or lower case, passing a saved list of exceptions to
 * the case conversion. The constructor loads the exceptions from settings, resetting them when the
 * list is empty, and then gathers the text notes. Execute then changes each note's text to the
 * case chosen by Method.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Annotation.Models;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Properties;


namespace Altavan.RevitXT.Annotation.Controllers
{
    /// <summary>
    /// The case a text is turned to.
    /// </summary>
    enum TextCaseE
    {
        UpperCase,
        LowerCase
    }

    class ToUpperCaseController : RvtController
    {
        #region Properties
        public List<TextNote> ModelElements { get; set; }
        ToUpperCaseModel UiModel { get; set; }
        /// <summary>
        /// Defaults to UpperCase, the first enum member, unless it is set before Execute.
        /// </summary>
        public TextCaseE Method { get; set; }
        #endregion

        public ToUpperCaseController(UIApplication uiapp) : base(uiapp)
        {
            ModelElements = new List<TextNote>();
            LoadSettings();
            ReadData();
        }

        public override void LoadSettings()
        {
            UiModel = ToUpperCaseModel.LoadJson(Settings.Default
                .ToUpperCaseExceptions);
            // An empty saved list is replaced by the defaults from Reset.
            if (UiModel.Exceptions.Count == 0)
            {
                UiModel.Reset();
            }
        }

        public override void SaveSettings()
        {
            var json = UiModel.GetJson();
            Settings.Default.ToUpperCaseExceptions = json;
            Settings.Default.Save();
        }

        public override void Execute()
        {
            if (Method == TextCaseE.UpperCase)
            {
                foreach (var tn in ModelElements)
                {
                    tn.Text = tn.Text.ToUpper(UiModel.Exceptions.ToList());
                }
            }
            else if (Method == TextCaseE.LowerCase)
            {
                foreach (var tn in ModelElements)
                {
                    tn.Text = tn.Text.ToLower(UiModel.Exceptions.ToList());
                }
            }
        }

        public override void ReadData()
        {
            // Only TextNote items from RvtSelection.GetElements are kept; any other element is
            // skipped.
            var elems = RvtSelection.GetElements(Doc);

            foreach (var item in elems)
            {
                var tn = item as TextNote;

                if (tn != null)
                {
                    ModelElements.Add(tn);
                }
            }
        }
    }
}
