/*
 * Lets the user draw a polyline interactively as a jig, with optional Close, Undo and Select
 * keywords. The polyline always carries one more vertex than the confirmed points in m_pts; that
 * trailing vertex follows the cursor, since Sampler stores the acquired point and Update writes it
 * there. Run calls Editor.Drag in a loop, fixing the cursor point as a vertex after each accepted
 * pick, and stops when Sampler clears m_continueDrag. Run returns true only when the user ends
 * input with Enter.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using AcSys = Autodesk.AutoCAD.Interop;
using System.Runtime.InteropServices.ComTypes;

namespace melrorio.Acad
{
    /// <summary>
    /// Jig whose entity is an in-memory Polyline; this class never adds it to a database, and
    /// callers obtain it through GetEntity.
    /// </summary>
    public class xx_PolylineJig : EntityJig
    {
        /// <summary>
        /// Confirmed points in pick order; its count is also the index of the trailing cursor
        /// vertex.
        /// </summary>
        private Point3dCollection m_pts;
        private JigPromptPointOptions m_jigOptions;
        /// <summary>
        /// Latest point acquired in Sampler. It starts at the default (0,0,0) and is written into
        /// the trailing vertex by Update.
        /// </summary>
        private Point3d m_tempPoint;
        private Plane m_plane;
        /// <summary>
        /// Read by Run after each Drag to decide whether to start another one.
        /// </summary>
        private bool m_continueDrag;

        /// <summary>
        /// The ucs matrix only sets the plane normal: world Z is transformed by it, but the plane
        /// origin stays at the world origin.
        /// </summary>
        public xx_PolylineJig(Matrix3d ucs)
            : base(new Polyline())
        {
            this.m_pts = new Point3dCollection();
            this.m_jigOptions = new JigPromptPointOptions();

            // Initialize plane
            Point3d origin = new Point3d(0, 0, 0);
            Vector3d normal = new Vector3d(0, 0, 1);
            normal = normal.TransformBy(ucs);
            // Update projects each 3D cursor point onto this plane to get the 2D vertex
            // coordinates.
            this.m_plane = new Plane(origin, normal);

            // Initialize polyline object
            Polyline pline = this.Entity as Polyline;
            pline.SetDatabaseDefaults();
            pline.Normal = normal;
            // This first vertex is the trailing cursor vertex, which sets up the invariant of one
            // vertex more than m_pts before any pick.
            pline.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
        }

        /// <summary>
        /// Setting true adds the keyword, and setting false does nothing, so keywords should be
        /// chosen before Run. Close gets a separate local name as the second argument.
        /// </summary>
        public bool UseCloseKeyword
        {
            set { if (value == true) m_jigOptions.Keywords.Add("Close", "Sluiten"); }
        }

        public bool UseUndoKeyword
        {
            set { if (value == true) m_jigOptions.Keywords.Add("Undo"); }
        }
        public bool UseSelectKeyword
        {
            set { if (value == true) m_jigOptions.Keywords.Add("Select"); }
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // Accept3dCoordinates lets the user type a Z value, and NullResponseAccepted lets
            // Enter end the drag with PromptStatus.None, which Run treats as completion.
            this.m_jigOptions.UserInputControls =
             (UserInputControls.Accept3dCoordinates
              | UserInputControls.NullResponseAccepted
              | UserInputControls.NoNegativeResponseAccepted
              );

            // The first prompt has no base point; after that a rubber band runs from the last
            // confirmed point.
            if (this.m_pts.Count == 0)
            {
                this.m_jigOptions.Message = "\nStart point of polyline: ";
            }
            else if (this.m_pts.Count > 0)
            {
                this.m_jigOptions.BasePoint = this.m_pts[this.m_pts.Count - 1];
                this.m_jigOptions.UseBasePoint = true;
                this.m_jigOptions.Message = "\nPolyline vertex: ";
            }
            else
            {
                return SamplerStatus.Cancel;
            }

            PromptPointResult ppr = prompts.AcquirePoint(this.m_jigOptions);
            // An unchanged cursor returns NoChange, so AutoCAD skips Update and the redraw.
            if (ppr.Status == PromptStatus.OK && this.m_tempPoint == ppr.Value) // nog steeds zelfde punt...
            {
                m_continueDrag = true;
                return SamplerStatus.NoChange;
            }
            else if (ppr.Status == PromptStatus.OK)
            {
                m_continueDrag = true;
                this.m_tempPoint = ppr.Value;
                return SamplerStatus.OK;
            }
            else if (ppr.Status == PromptStatus.Keyword)
            {
                if (ppr.StringResult == "Close")
                {
                    Polyline pline = this.Entity as Polyline;
                    pline.Closed = true;
                    // Close ends the Run loop. Drag returns with Keyword status, not None, so Run
                    // returns false in this case.
                    m_continueDrag = false;
                    // The index is m_pts.Count, so the removed vertex is the trailing cursor
                    // vertex. Undo shortens m_pts first, so there it drops the last confirmed
                    // point.
                    RemoveLastVertex();
                    return SamplerStatus.NoChange;
                }

                if (ppr.StringResult == "Undo")
                {
                    if (this.m_pts.Count > 0)
                    {
                        this.m_pts.RemoveAt(this.m_pts.Count - 1);
                        RemoveLastVertex();
                    }
                    // Undo keeps the loop going, so Run calls Drag again without adding a vertex.
                    // With points A and B confirmed, the vertices go from [A, B, cursor] to [A,
                    // cursor].
                    this.m_continueDrag = true;
                    return SamplerStatus.OK;
                }

                if (ppr.StringResult == "Select")
                {
                    // Run stops after the selection, because Select clears the continue flag
                    // before any vertices are copied.
                    this.m_continueDrag = false;
                    Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    Editor ed = doc.Editor;
                    if (ed != null)
                    {
                        PromptEntityResult per = ed.GetEntity("Select polyline: ");
                        if (per.Status == PromptStatus.OK)
                        {
                            // Any exception raised while the selected polyline is read is ignored,
                            // and the vertices copied before it stay in place.
                            using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                            {
                                try
                                {
                                    Polyline selectedPline = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Polyline;
                                    if (selectedPline != null)
                                    {
                                        Polyline thisPline = this.Entity as Polyline;
                                        // Each vertex is inserted at index m_pts.Count, after the
                                        // picked points and ahead of the cursor vertex, in the
                                        // order it is added to m_pts. With 2 picked points and a
                                        // 4-vertex selection, the selection lands at indices 2-5.
                                        for (int vertexIndex = 0; vertexIndex < selectedPline.NumberOfVertices; vertexIndex++)
                                        {
                                            thisPline.AddVertexAt(this.m_pts.Count, selectedPline.GetPoint2dAt(vertexIndex),
                                            selectedPline.GetBulgeAt(vertexIndex), selectedPline.GetStartWidthAt(vertexIndex),
                                            selectedPline.GetEndWidthAt(vertexIndex));
                                            this.m_pts.Add(selectedPline.GetPoint3dAt(vertexIndex));
                                        }
                                    }
                                }
                                catch (System.Exception)
                                {
                                }
                            }
                        }
                    }

                    return SamplerStatus.OK;
                }
            }
            // Every other outcome, including Enter (None) and Escape, clears the flag so Run's
            // loop ends.
            this.m_continueDrag = false;
            return SamplerStatus.Cancel;
        }

        /// <summary>
        /// Moves the trailing vertex to the cursor point, projected onto the jig plane, and returns
        /// true to ask for a redraw.
        /// </summary>
        protected override bool Update()
        {
            Polyline pline = this.Entity as Polyline;
            pline.SetPointAt(pline.NumberOfVertices - 1,
             this.m_tempPoint.Convert2d(this.m_plane));
            return true;
        }

        /// <summary>
        /// Returns the jig polyline so callers can add it to a database after Run.
        /// </summary>
        public Entity GetEntity()
        {
            return this.Entity;
        }

        /// <summary>
        /// Fixes the current cursor point as confirmed and appends a new trailing vertex. The new
        /// vertex sits at (0,0) until the next Update moves it.
        /// </summary>
        public void AddLatestVertex()
        {
            this.m_pts.Add(this.m_tempPoint);
            Polyline pline = this.Entity as Polyline;
            pline.AddVertexAt(pline.NumberOfVertices, new Point2d(0, 0), 0, 0, 0);
        }

        /// <summary>
        /// Removes the vertex at index m_pts.Count, which is the trailing vertex while the
        /// invariant holds.
        /// </summary>
        public void RemoveLastVertex()
        {
            Polyline pline = this.Entity as Polyline;
            pline.RemoveVertexAt(this.m_pts.Count);
        }

        /// <summary>
        /// Trace: pick A, pick B, press Enter. The vertices go [cursor], then [A, cursor], then [A,
        /// B, cursor]; Enter removes index 2, leaving [A, B], and Run returns true.
        /// </summary>
        public bool Run()
        {
            bool polylineComplete = false;
            PromptResult pr;
            bool retVal = true;
            polylineComplete = false;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            do
            {
                // Drag calls Sampler and Update repeatedly until the user picks a point, enters a
                // keyword, presses Enter or cancels.
                pr = ed.Drag(this);
                retVal = pr.Status == PromptStatus.OK;
                if (retVal)
                {
                    AddLatestVertex();
                }
                // None only comes from Enter, allowed by NullResponseAccepted. Sampler also clears
                // the continue flag in that case, so this pass is the last.
                polylineComplete = pr.Status == PromptStatus.None;
                if (polylineComplete)
                {
                    // Drops the trailing cursor vertex so the finished polyline holds only the
                    // confirmed points.
                    RemoveLastVertex();
                }
            } while (this.m_continueDrag);

            // Close, Select, Escape and other statuses end the loop with false here.
            return polylineComplete;
        }
    }
}
