/*
 * Shows one cleanup correction in the active AutoCAD drawing and lets the user pick Fix, Fix All,
 * Ignore or Ignore All. On load it enables the buttons, saves the current view, zooms to the
 * correction's original and temporary entities and shows the correction's Description. The toggle
 * button's caption is the only record of the display mode: "Show Fixed" means the originals are
 * shown and the temporary objects are hidden. AdjustVisibility applies that mode to the drawing.
 * Each choice button stores its choice, sets DialogResult, makes every entity visible again and
 * closes the form. OnClosed then restores the saved view, and the caller reads ClickedButton and
 * ShowOriginal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using doc = Autodesk.AutoCAD.ApplicationServices;
using db = Autodesk.AutoCAD.DatabaseServices;
using ed = Autodesk.AutoCAD.EditorInput;
using ge = Autodesk.AutoCAD.Geometry;
using ap = Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace melrorio.Acad.CleanupComponents
{
    public partial class xx_CorrectionDialog : Form
    {
        /// <summary>
        /// Starts as Ignore, so closing the form any way other than a choice button reports Ignore
        /// through ClickedButton.
        /// </summary>
        private xx_CorrectionButton m_lastButton = xx_CorrectionButton.Ignore;
        /// <summary>
        /// Filled by SaveZoom in OnLoad and applied again by RestoreZoom in OnClosed.
        /// </summary>
        private Autodesk.AutoCAD.Geometry.Point2d m_prevViewCenter;
        private double m_prevHeight;
        private double m_prevWidth;
        /// <summary>
        /// Supplies OriginalIds, TemporaryObjectIds, Description and Location, which
        /// AdjustVisibility, ResetVisibility, ZoomToCorrection and OnLoad read without a null
        /// check.
        /// </summary>
        private xx_CleanupCorrection m_currentCorrection = null;

        /// <summary>
        /// showOriginal only sets the toggle's caption. Passing true gives "Show Fixed", which
        /// AdjustVisibility reads as: show the originals and hide the temporary objects.
        /// </summary>
        public xx_CorrectionDialog(xx_CleanupCorrection correction, bool showOriginal)
            : base()
        {
            InitializeComponent();

            m_currentCorrection = correction;

            if (showOriginal)
            {
                this.buttonShowToggle.Text = "Show Fixed";
            }
            else
            {
                this.buttonShowToggle.Text = "Show Original";
            }
            this.AdjustVisibility();
            this.AdjustVisibility ();
        }

        /// <summary>
        /// Ignore and IgnoreAll both produce DialogResult.Ignore, and Fix and FixAll both produce
        /// DialogResult.OK. Only this value tells the caller a single choice from an "All" choice.
        /// </summary>
        public enum xx_CorrectionButton
        {
            Ignore = 0,
            Fix = 1,
            IgnoreAll = 2,
            FixAll = 3
        }

        public xx_CorrectionDialog.xx_CorrectionButton ClickedButton
        {
            get { return this.m_lastButton; }
        }

        /// <summary>
        /// True exactly when the caption reads "Show Fixed", matching the meaning of the
        /// constructor's showOriginal argument.
        /// </summary>
        public bool ShowOriginal
        {
            get { return this.buttonShowToggle.Text == "Show Fixed"; }
        }


        #region Callback Functions
        /// <summary>
        /// SaveZoom must run before ZoomToCorrection changes the view, so that RestoreZoom brings
        /// back the user's own view when the form closes.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            xx_WinFormUtil.MoveFormOnScreen(this);

            this.EnableButtons();
            this.SaveZoom();
            this.ZoomToCorrection();
            this.textBoxCorrection.Text = this.m_currentCorrection.Description;
        }

        /// <summary>
        /// Keeps only the view's center, height and width; other view settings are not stored.
        /// </summary>
        private void SaveZoom()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Autodesk.AutoCAD.DatabaseServices.ViewTableRecord curview = ed.GetCurrentView();
            m_prevViewCenter = curview.CenterPoint;
            m_prevHeight = curview.Height;
            m_prevWidth = curview.Width;
        }

        /// <summary>
        /// Applies a new view record built from just those three saved values.
        /// </summary>
        private void RestoreZoom()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Autodesk.AutoCAD.DatabaseServices.ViewTableRecord prevview = new ViewTableRecord();
            prevview.CenterPoint = m_prevViewCenter;
            prevview.Height = m_prevHeight;
            prevview.Width = m_prevWidth;
            ed.SetCurrentView(prevview);
        }

        /// <summary>
        /// Runs on every close path, including the window's close box, so the view is restored even
        /// when no choice button was clicked.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            this.RestoreZoom();
            base.OnClosed(e);
        }

        /// <summary>
        /// Flips the caption first, because AdjustVisibility reads the mode from it. For example,
        /// "Show Original" becomes "Show Fixed", and the originals then become visible while the
        /// temporary objects are hidden.
        /// </summary>
        private void buttonShowToggle_Click(object sender, EventArgs e)
        {
            if (this.buttonShowToggle.Text == "Show Original")
            {
                this.buttonShowToggle.Text = "Show Fixed";
            }
            else
            {
                this.buttonShowToggle.Text = "Show Original";
            }
            this.AdjustVisibility();
            this.AdjustVisibility();
        }

        /// <summary>
        /// Each choice handler resets visibility before Close so that no original or temporary
        /// entity stays hidden after the dialog ends, whichever mode was showing.
        /// </summary>
        private void buttonIgnore_Click(object sender, EventArgs e)
        {
            this.m_lastButton = xx_CorrectionButton.Ignore;
            this.DialogResult = DialogResult.Ignore;            
            this.ResetVisibility();
            this.Close();
        }

        private void buttonFix_Click(object sender, EventArgs e)
        {
            this.m_lastButton = xx_CorrectionButton.Fix;
            this.DialogResult = DialogResult.OK;            
            this.ResetVisibility();
            this.Close();
        }

        private void buttonIgoreAll_Click(object sender, EventArgs e)
        {
            this.m_lastButton = xx_CorrectionButton.IgnoreAll;
            this.DialogResult = DialogResult.Ignore;            
            this.ResetVisibility();
            this.Close();
        }

        private void buttonFixAll_Click(object sender, EventArgs e)
        {
            this.m_lastButton = xx_CorrectionButton.FixAll;
            this.DialogResult = DialogResult.OK;            
            this.ResetVisibility();
            this.Close();
        }

        /// <summary>
        /// Acts only when the editor is quiescent. It then hides the dialog and gives focus to the
        /// drawing so the user can look around, and blocks on the prompt until input ends before
        /// showing the dialog again. Otherwise the click does nothing.
        /// </summary>
        private void buttonZoom_Click(object sender, EventArgs e)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            if (ed.IsQuiescent)
            {
                this.Visible = false;
                Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
                PromptStringOptions pso = new PromptStringOptions("Press ENTER to Return ");
                // With spaces disallowed, the space bar also ends the prompt, just as Enter does.
                pso.AllowSpaces = false;
                ed.GetString(pso);
                this.Visible = true;
            }
        }

        #endregion

        #region Public Methods
        public void UpdateProgressText()
        {
        }

        /// <summary>
        /// Called from OnLoad; the designer creates all six buttons disabled.
        /// </summary>
        public void EnableButtons()
        {
            this.buttonFix.Enabled = true;
            this.buttonFixAll.Enabled = true;
            this.buttonIgnore.Enabled = true;
            this.buttonIgoreAll.Enabled = true;
            this.buttonZoom.Enabled = true;
            this.buttonShowToggle.Enabled = true;

        }

        public void DisableButtons()
        {
            this.buttonFix.Enabled = false;
            this.buttonFixAll.Enabled = false;
            this.buttonIgnore.Enabled = false;
            this.buttonIgoreAll.Enabled = false;
            this.buttonZoom.Enabled = false;
            this.buttonShowToggle.Enabled = false;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Turns the caption into a flag: the caption "Show Original" gives false (fixed view
        /// showing), and any other caption gives true.
        /// </summary>
        private void AdjustVisibility()
        {
            bool shw = true; 
            if (this.buttonShowToggle.Text == "Show Original")
            {
                shw = false;
            }
            else
            {
                shw = true;
            }
            this.AdjustVisibility(shw);
        }

        /// <summary>
        /// In one transaction, originals get Visible equal to showOriginal and temporary objects
        /// get the opposite, and whichever set becomes visible is also highlighted. Ids that do not
        /// open as an Entity are skipped. The graphics flush and screen update come before Commit
        /// so the change is drawn at once.
        /// </summary>
        private void AdjustVisibility(bool showOriginal)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            if(db!=null)
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    foreach(ObjectId oId in this.m_currentCorrection.OriginalIds)
                    {
                        Entity dbEnt = trans.GetObject(oId, OpenMode.ForWrite) as Entity;
                        if(dbEnt!=null)
                        {
                            if(showOriginal)
                            {
                                dbEnt.Highlight();
                            }
                            dbEnt.Visible = showOriginal;
                        }
                    }

                    foreach(ObjectId oId in this.m_currentCorrection.TemporaryObjectIds)
                    {
                        Entity dbEnt = trans.GetObject(oId, OpenMode.ForWrite) as Entity;
                        if (dbEnt != null)
                        {
                            if (!showOriginal)
                            {
                                dbEnt.Highlight();
                            }
                            dbEnt.Visible = !showOriginal;
                        }
                    }
                    db.TransactionManager.QueueForGraphicsFlush();
                    Application.UpdateScreen();
                    trans.Commit();
                }
            }

        }

        /// <summary>
        /// Sets both sets visible whatever the current mode, then regenerates so the display
        /// matches the drawing before the form closes.
        /// </summary>
        private void ResetVisibility()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            if (db != null)
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId oId in this.m_currentCorrection.OriginalIds)
                    {
                        Entity dbEnt = trans.GetObject(oId, OpenMode.ForWrite) as Entity;
                        if (dbEnt != null)
                        {
                            dbEnt.Visible = true;
                        }
                    }

                    foreach (ObjectId oId in this.m_currentCorrection.TemporaryObjectIds)
                    {
                        Entity dbEnt = trans.GetObject(oId, OpenMode.ForWrite) as Entity;
                        if (dbEnt != null)
                        {
                            dbEnt.Visible = true;
                        }
                    }
                    db.TransactionManager.QueueForGraphicsFlush();
                    Application.UpdateScreen();
                    Application.DocumentManager.MdiActiveDocument.Editor.Regen();
                    trans.Commit();

                    
                }
            }
        }

        /// <summary>
        /// Gathers ids from both sets. With none, nothing is highlighted or zoomed and the view
        /// stays as it was.
        /// </summary>
        private void ZoomToCorrection()
        {
            List<ObjectId> oIdsToZoom = new List<ObjectId>();

            foreach (ObjectId oId in this.m_currentCorrection.OriginalIds)
            {
                oIdsToZoom.Add(oId);
            }

            foreach (ObjectId oId in this.m_currentCorrection.TemporaryObjectIds)
            {
                oIdsToZoom.Add(oId);
            }

            if (oIdsToZoom.Count > 0)
            {
                Autodesk.AutoCAD.EditorInput.Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                Autodesk.AutoCAD.Interop.AcadApplication acadApp = (Autodesk.AutoCAD.Interop.AcadApplication)Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
                if (acadApp != null)
                {
                    Database db = Application.DocumentManager.MdiActiveDocument.Database;
                    if (db != null)
                    {

                        using (Transaction myT = db.TransactionManager.StartTransaction())
                        {
                            // Grows to cover each entity's geometric extents, and each entity is
                            // highlighted as it is added.
                            Autodesk.AutoCAD.DatabaseServices.Extents3d objectExtents = new Autodesk.AutoCAD.DatabaseServices.Extents3d();
                            try
                            {
                                foreach (ObjectId oId in oIdsToZoom)
                                {
                                    Autodesk.AutoCAD.DatabaseServices.Entity dbEnt = (Autodesk.AutoCAD.DatabaseServices.Entity)myT.GetObject(oId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Entity;
                                    if (dbEnt != null)
                                    {
                                        objectExtents.AddExtents(dbEnt.GeometricExtents);
                                        dbEnt.Highlight();
                                    }
                                }

                                #region BIG_ZOOM
                                // center = MinPoint + 0.5·(MaxPoint − MinPoint), the midpoint.
                                // Scaling MinPoint by 3 about center, and mirroring it for maxPt,
                                // gives a window three times the extents. Example: extents
                                // (0,0)–(10,4) give center (5,2), minPt (−10,−4) and maxPt (20,8).
                                var minimunSize = 0.5;

                                ge.Point3d center = objectExtents.MinPoint + (minimunSize * objectExtents.MinPoint.GetVectorTo(objectExtents.MaxPoint));

                                ge.Point3d minPt = objectExtents.MinPoint.ScaleBy(3, center);
                                ge.Point3d maxPt = center + minPt.GetVectorTo(center);

                                // Skips the zoom when the window has no width in X, for example
                                // when every entity shares a single X value.
                                if (minPt.X < maxPt.X)
                                {
                                    objectExtents.Set(minPt, maxPt);
                                    acadApp.ZoomWindow(objectExtents.MinPoint.ToArray(), objectExtents.MaxPoint.ToArray());
                                }

                                // Draws a temporary X over Location; each half-arm is 5% of the
                                // extents' diagonal. After a zoom that diagonal belongs to the
                                // enlarged window: for (−10,−4)–(20,8) it is about 32.3, so the
                                // half-arm is about 1.62. The vectors use color index 1 and are
                                // not stored in the drawing.
                                if (this.m_currentCorrection.Location != null)
                                {
                                    var doc = Application.DocumentManager.MdiActiveDocument;
                                    var p1 = (Point3d)this.m_currentCorrection.Location;

                                    var size = objectExtents.MinPoint.DistanceTo(objectExtents.MaxPoint);
                                    size = size * 0.05;
                                    var p2 = new Point3d(p1.X - size, p1.Y + size, p1.Z);
                                    var p3 = new Point3d(p1.X + size, p1.Y - size, p1.Z);
                                    var p4 = new Point3d(p1.X + size, p1.Y + size, p1.Z);
                                    var p5 = new Point3d(p1.X - size, p1.Y - size, p1.Z);

                                    doc.Editor.DrawVector(p2,
                                      p3,
                                      1,
                                      false);

                                    doc.Editor.DrawVector(p4,
                                      p5,
                                      1,
                                      false);
                                }

                                #endregion

                                // Reapplies the current mode after everything was highlighted, so
                                // the set that should be hidden becomes invisible again.
                                this.AdjustVisibility();
                            }
                            catch (System.Exception eZoom)
                            {
                                // Any failure while measuring, zooming or drawing is reported to
                                // xx_Debug.Fail, and the dialog still opens.
                                xx_Debug.Fail("Error while ZOOMING", 573, eZoom);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
