/*
 * Supplies localized view names and view icons from the assembly's embedded resources, plus a
 * WinForms tool strip of view buttons that drives a preview control. xx_AcadTranslate registers
 * its resource location once in its static constructor, and each property then looks up a fixed
 * key on every read. xx_ViewToolStrip adds one xx_ViewToolStripButton per requested xx_View flag.
 * A click, or a write to View, unchecks the other view buttons and passes the chosen button's
 * ViewMatrix to PreviewControl.ChangeView, so PreviewControl should be assigned before the strip
 * is used.
 */
using System;
using System.Text;
using System.Reflection;
using System.Drawing;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;

namespace melrorio.Acad
{
    /// <summary>
    /// Static lookup table: each key constant is paired with a property that resolves it through
    /// xx_Resource against this assembly, so callers never handle resource keys or the assembly
    /// themselves.
    /// </summary>
    public class xx_AcadTranslate
    {

        /// <summary>
        /// The runtime runs a static constructor before the first access to any static member, so
        /// the resource location is passed to xx_Resource before any getter below calls GetString
        /// or GetImage.
        /// </summary>
        static xx_AcadTranslate()
        {
            xx_Resource.Init(typeof(xx_AcadTranslate).Assembly, "melrorio_acad.Resources");
        }

        /// <summary>
        /// The key and property pairs all share one pattern: the constant is the resource name, and
        /// the getter repeats the lookup on each read, since nothing is cached in this class. A new
        /// entry needs a matching resource under the name given here.
        /// </summary>
        private const string TOPVIEW = "TopView";
        public static string TopView { get { return xx_Resource.GetString(TOPVIEW, typeof(xx_AcadTranslate).Assembly); } }

        private const string BOTTOMVIEW = "BottomView";
        public static string BottomView { get { return xx_Resource.GetString(BOTTOMVIEW, typeof(xx_AcadTranslate).Assembly); } }

        private const string FRONTVIEW = "FrontView";
        public static string FrontView { get { return xx_Resource.GetString(FRONTVIEW, typeof(xx_AcadTranslate).Assembly); } }

        private const string BACKVIEW = "BackView";
        public static string BackView { get { return xx_Resource.GetString(BACKVIEW, typeof(xx_AcadTranslate).Assembly); } }

        private const string LEFTVIEW = "LeftView";
        public static string LeftView { get { return xx_Resource.GetString(LEFTVIEW, typeof(xx_AcadTranslate).Assembly); } }

        private const string RIGHTVIEW = "RightView";
        public static string RightView { get { return xx_Resource.GetString(RIGHTVIEW, typeof(xx_AcadTranslate).Assembly); } }

        private const string NEVIEW = "NEView";
        public static string NEView { get { return xx_Resource.GetString(NEVIEW, typeof(xx_AcadTranslate).Assembly); } }

        private const string NWVIEW = "NWView";
        public static string NWView { get { return xx_Resource.GetString(NWVIEW, typeof(xx_AcadTranslate).Assembly); } }

        private const string SEVIEW = "SEView";
        public static string SEView { get { return xx_Resource.GetString(SEVIEW, typeof(xx_AcadTranslate).Assembly); } }

        private const string SWVIEW = "SWView";
        public static string SWView { get { return xx_Resource.GetString(SWVIEW, typeof(xx_AcadTranslate).Assembly); } }

        private const string CVVIEW = "CVView";
        public static string CVView { get { return xx_Resource.GetString(CVVIEW, typeof(xx_AcadTranslate).Assembly); } }

        /// <summary>
        /// Same pattern as the view names; its resource key is the constant "Test".
        /// </summary>
        private const string TEST = "Test";
        public static string Test { get { return xx_Resource.GetString(TEST, typeof(xx_AcadTranslate).Assembly); } }

        #region Images

        /// <summary>
        /// Image keys are resource names distinct from the string keys above. Each getter returns
        /// whatever xx_Resource.GetImage yields for that name, and reads it again on every access.
        /// </summary>
        private const string IMAGEVIEWBACK = "view_back";
        public static Image ImageViewBack { get { return xx_Resource.GetImage(IMAGEVIEWBACK, typeof(xx_AcadTranslate).Assembly); } }

        private const string IMAGEVIEWFRONT = "view_front";
        public static Image ImageViewFront { get { return xx_Resource.GetImage(IMAGEVIEWFRONT, typeof(xx_AcadTranslate).Assembly); } }

        private const string IMAGEVIEWTOP = "view_top";
        public static Image ImageViewTop { get { return xx_Resource.GetImage(IMAGEVIEWTOP, typeof(xx_AcadTranslate).Assembly); } }

        private const string IMAGEVIEWBOTTOM = "view_bottom";
        public static Image ImageViewBottom { get { return xx_Resource.GetImage(IMAGEVIEWBOTTOM, typeof(xx_AcadTranslate).Assembly); } }

        private const string IMAGEVIEWLEFT = "view_left";
        public static Image ImageViewLeft { get { return xx_Resource.GetImage(IMAGEVIEWLEFT, typeof(xx_AcadTranslate).Assembly); } }

        private const string IMAGEVIEWRIGHT = "view_right";
        public static Image ImageViewRight { get { return xx_Resource.GetImage(IMAGEVIEWRIGHT, typeof(xx_AcadTranslate).Assembly); } }

        private const string IMAGEVIEWNE = "view_NE";
        public static Image ImageViewNE { get { return xx_Resource.GetImage(IMAGEVIEWNE, typeof(xx_AcadTranslate).Assembly); } }

        private const string IMAGEVIEWNW = "view_NW";
        public static Image ImageViewNW { get { return xx_Resource.GetImage(IMAGEVIEWNW, typeof(xx_AcadTranslate).Assembly); } }

        private const string IMAGEVIEWSE = "view_SE";
        public static Image ImageViewSE { get { return xx_Resource.GetImage(IMAGEVIEWSE, typeof(xx_AcadTranslate).Assembly); } }

        private const string IMAGEVIEWSW = "view_SW";
        public static Image ImageViewSW { get { return xx_Resource.GetImage(IMAGEVIEWSW, typeof(xx_AcadTranslate).Assembly); } }

        private const string IMAGEVIEWCV = "view_CV";
        public static Image ImageViewCV { get { return xx_Resource.GetImage(IMAGEVIEWCV, typeof(xx_AcadTranslate).Assembly); } }

        /// <summary>
        /// Its key is "Select", not the view_ prefix the view images use.
        /// </summary>
        private const string IMAGESELECT = "Select";
        public static Image ImageSelect { get { return xx_Resource.GetImage(IMAGESELECT, typeof(xx_AcadTranslate).Assembly); } }
        #endregion
    }

    /// <summary>
    /// Tool strip that holds one button per view, tracks which view is checked and forwards the
    /// chosen view's matrix to a preview control.
    /// </summary>
    public class xx_ViewToolStrip : System.Windows.Forms.ToolStrip
    {
        /// <summary>
        /// Stays null until a caller assigns it; until then clicks and the View setter leave the
        /// preview untouched.
        /// </summary>
        private PreviewControl m_previewControl;

        /// <summary>
        /// PreviewControl used for show preview
        /// </summary>
        public PreviewControl PreviewControl
        {
            get { return m_previewControl; }
            set { m_previewControl = value; }
        }

        /// <summary>
        /// The getter reports the checked button's type, and the setter checks the matching button
        /// and moves the preview to its view.
        /// </summary>
        public xx_View View
        {
            get
            {
                // When no view button is checked, the getter reports Top.
                xx_View retVal = xx_View.Top;
                if (this.Items != null)
                {
                    for (int index = 0; index < this.Items.Count; index++)
                    {
                        xx_ViewToolStripButton item = this.Items[index] as xx_ViewToolStripButton;
                        if (item != null)
                        {
                            // No break, so if several buttons were checked the one furthest along
                            // in Items wins.
                            if (item.Checked) retVal = item.Type;
                        }
                    }
                }
                return retVal;
            }
            set
            {
                if (this.Items != null)
                {
                    for (int index = 0; index < this.Items.Count; index++)
                    {
                        xx_ViewToolStripButton item = this.Items[index] as xx_ViewToolStripButton;
                        if (item != null)
                        {
                            item.Checked = false;
                            // Every view button is unchecked first, so after the loop only buttons
                            // whose Type equals the value stay checked.
                            if (item.Type == value)
                            {
                                item.Checked = true;
                                // The preview changes only when both a control and a matrix are
                                // present; the check state is updated either way.
                                if (this.PreviewControl != null && item.ViewMatrix != null)
                                {
                                    this.PreviewControl.ChangeView(item.ViewMatrix);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes all eleven view flags combined, so the parameterless strip shows every view.
        /// </summary>
        public xx_ViewToolStrip() : this(xx_View.Back | xx_View.Bottom | xx_View.Front | xx_View.Left | xx_View.NE | xx_View.NW | xx_View.Right | xx_View.SE | xx_View.SW | xx_View.Top | xx_View.CV)
        {
        }

        public xx_ViewToolStrip(xx_View views)
        {
            this.m_previewControl = null;

            // Buttons are added in this fixed order whatever the order of flags in the argument,
            // and a flag absent from views gets no button. For example, Front | Top gives Top then
            // Front.
            if ((views & xx_View.Top) == xx_View.Top) this.Items.Add(new xx_ViewToolStripButton(xx_View.Top));
            if ((views & xx_View.Bottom) == xx_View.Bottom) this.Items.Add(new xx_ViewToolStripButton(xx_View.Bottom));
            if ((views & xx_View.Left) == xx_View.Left) this.Items.Add(new xx_ViewToolStripButton(xx_View.Left));
            if ((views & xx_View.Right) == xx_View.Right) this.Items.Add(new xx_ViewToolStripButton(xx_View.Right));
            if ((views & xx_View.Front) == xx_View.Front) this.Items.Add(new xx_ViewToolStripButton(xx_View.Front));
            if ((views & xx_View.Back) == xx_View.Back) this.Items.Add(new xx_ViewToolStripButton(xx_View.Back));
            if ((views & xx_View.SW) == xx_View.SW) this.Items.Add(new xx_ViewToolStripButton(xx_View.SW));
            if ((views & xx_View.SE) == xx_View.SE) this.Items.Add(new xx_ViewToolStripButton(xx_View.SE));
            if ((views & xx_View.NE) == xx_View.NE) this.Items.Add(new xx_ViewToolStripButton(xx_View.NE));
            if ((views & xx_View.NW) == xx_View.NW) this.Items.Add(new xx_ViewToolStripButton(xx_View.NW));
            if ((views & xx_View.CV) == xx_View.CV) this.Items.Add(new xx_ViewToolStripButton(xx_View.CV));

            // The handler is detached in Dispose with an equal delegate, which removes this
            // subscription.
            this.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.xx_ViewToolStrip_ItemClicked);
        }

        protected override void Dispose(bool disposing)
        {
            this.ItemClicked -= new System.Windows.Forms.ToolStripItemClickedEventHandler(this.xx_ViewToolStrip_ItemClicked);

            base.Dispose(disposing);
        }

        /// <summary>
        /// Gives the strip radio-button behaviour: every view button is unchecked, then the clicked
        /// one is checked and shown.
        /// </summary>
        private void xx_ViewToolStrip_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            // Clicks on items of other types are ignored and leave the check state alone.
            if (e.ClickedItem is xx_ViewToolStripButton)
            {
                xx_ViewToolStrip viewStrip = sender as xx_ViewToolStrip;
                if (viewStrip != null)
                {
                    for (int index = 0; index < viewStrip.Items.Count; index++)
                    {
                        xx_ViewToolStripButton button = viewStrip.Items[index] as xx_ViewToolStripButton;
                        if (button != null)
                        {
                            button.Checked = false;
                        }
                    }
                }

                xx_ViewToolStripButton viewButton = e.ClickedItem as xx_ViewToolStripButton;
                // With no PreviewControl, the earlier loop has already unchecked everything, so
                // the strip ends with no view checked and the View getter falls back to Top.
                if (viewButton != null && this.PreviewControl != null)
                {
                    viewButton.Checked = true;
                    this.PreviewControl.ChangeView(viewButton.ViewMatrix);
                }
            }
        }
    }

}
