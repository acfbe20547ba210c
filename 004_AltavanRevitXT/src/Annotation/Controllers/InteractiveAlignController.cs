/*
 * Aligns one picked text note or tag to another in the active view, along an edge, the center or
 * the middle. DoAlign runs the whole flow. It picks two elements inside a committed
 * sub-transaction and switches tag leaders off. It then rotates the reference element upright and
 * measures it inside a rolled-back sub-transaction. Next it rotates, moves and turns back the
 * second element, and finally restores both leader states. Both elements must be the same kind of
 * annotation, or nothing moves; GetLeader, SetLeader and GetInsertionPoint branch on whichever tag
 * cast is non-null.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Library.SelectionFilter;


namespace Altavan.RevitXT.Annotation.Controllers
{
    using View = Autodesk.Revit.DB.View;

    class InteractiveAlignController : RvtController
    {
        /// <summary>
        /// Left, Center and Right move the second element only along X; Bottom, Middle and Top move
        /// it only along Y.
        /// </summary>
        internal enum AlignmentTypeT
        {
            Left,
            Center,
            Right,
            Bottom,
            Middle,
            Top
        }

        /// <summary>
        /// Selection filter passed to both picks, so only elements it accepts can be chosen.
        /// </summary>
        private TextOrTag _textFilter;

        #region Constructors
        /// <summary>
        /// The filter is built once and reused by both picks of every DoAlign call.
        /// </summary>
        internal InteractiveAlignController(UIApplication uiapp) : base(uiapp)
        {
            _textFilter = new TextOrTag();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns true once both elements were picked, even when their kinds differ and nothing
        /// moves; returns false when a pick yields nothing or any step throws, such as a cancelled
        /// pick.
        /// </summary>
        internal bool DoAlign(AlignmentTypeT alignmentType)
        {
            try
            {
                Element ee1 = null;
                Element ee2 = null;

                // The picks run in their own sub-transaction, which is committed only when the
                // first pick returns a reference.
                using (var ss = new MySubTransaction(Doc))
                {
                    ss.Start("Select Elements");
                    Reference rr = UiApp
                        .ActiveUIDocument.Selection.PickObject(
                            ObjectType.Element, _textFilter, Locale._T("Align to."));
                    if (rr != null)
                    {
                        ee1 = Doc.GetElementFromDocument(rr);
                        // The first element is added to the selection so it stays marked while the
                        // second is picked; the selection is cleared before the commit.
                        UiDoc.SelectionSetAdd(ee1);
                        rr = UiApp.ActiveUIDocument.Selection.PickObject(
                            ObjectType.Element, _textFilter,
                                Locale._T("Text or tag to align."));
                        if (rr != null)
                        {
                            ee2 = Doc.GetElementFromDocument(rr);
                        }
                        UiDoc.SelectionSetClear();
                        ss.Commit();
                    }
                }

                if (ee1 != null && ee2 != null)
                {
                    var tnote1 = ee1 as TextNote;
                    var tnote2 = ee2 as TextNote;
                    var telem1 = ee1 as TextElement;
                    var telem2 = ee2 as TextElement;
                    var rtg1 = ee1 as RoomTag;
                    var rtg2 = ee2 as RoomTag;
                    var tg1 = ee1 as IndependentTag;
                    var tg2 = ee2 as IndependentTag;
                    var stg1 = ee1 as SpaceTag;
                    var stg2 = ee2 as SpaceTag;
                    var atg1 = ee1 as AreaTag;
                    var atg2 = ee2 as AreaTag;

                    // Reset Leader
                    bool hasLeader1 =
                        GetLeader(rtg1, tg1, stg1, atg1);
                    // Leaders are recorded and switched off before any measuring or moving, and
                    // each is set back from its recorded value at the end; for text all casts are
                    // null, so GetLeader gives false and nothing is changed.
                    SetLeader(rtg1, tg1, stg1, atg1, false);
                    bool hasLeader2 =
                        GetLeader(rtg2, tg2, stg2, atg2);
                    SetLeader(rtg2, tg2, stg2, atg2, false);

                    // get rotation direction
                    double angle1 = 0;
                    double angle2 = 0;
                    var view = Doc.ActiveView;
                    // get origin
                    XYZ origin = ee1.GetMinPoint(view);
                    // Angles are computed only for text; tags keep 0, so their rotations change
                    // nothing. Each angle is the turn around the view direction from the element's
                    // up direction to the view's up direction, and since a TextNote is also a
                    // TextElement the second branch catches other text.
                    if (tnote1 != null && tnote2 != null)
                    {
                        angle1 =
                            tnote1.UpDirection.AngleOnPlaneTo(
                                view.UpDirection,
                                    view.ViewDirection);

                        angle2 =
                            tnote2.UpDirection.AngleOnPlaneTo(
                                view.UpDirection,
                                    view.ViewDirection);
                    }
                    else if (telem1 != null && telem2 != null)
                    {
                        angle1 =
                            telem1.UpDirection.AngleOnPlaneTo(
                                view.UpDirection,
                                    view.ViewDirection);

                        angle2 =
                            telem2.UpDirection.AngleOnPlaneTo(
                                view.UpDirection,
                                    view.ViewDirection);
                    }

                    // Only pairs of the same kind are aligned; a mixed pair such as a text note
                    // and a room tag skips straight to the leader reset.
                    if ((tnote1 != null && tnote2 != null) ||
                        (telem1 != null && telem2 != null) ||
                        (tg1 != null && tg2 != null) ||
                        (rtg1 != null && rtg2 != null) ||
                        (atg1 != null && atg2 != null) ||
                        (stg1 != null && stg2 != null))
                    {
                        XYZ viewNormal = view.ViewDirection;
                        XYZ alignTo = null;
                        // The reference element is turned upright only to read its extents;
                        // RollBack undoes the rotation, so that element is left unchanged.
                        using (var ss = new MySubTransaction(Doc))
                        {
                            ss.Start("Get Alignment Point");
                            ee1.RotateElement(Doc,
                                origin, viewNormal, angle1);
                            switch (alignmentType)
                            {
                                // For tags the tag's location point replaces the midpoint.
                                case AlignmentTypeT.Center:
                                case AlignmentTypeT.Middle:
                                    alignTo = ee1.GetMidPoint(view);
                                    if (tg1 != null)
                                    {
                                        alignTo = tg1.GetLocationPoint(view);
                                    }
                                    else if (atg1 != null)
                                    {
                                        alignTo = atg1.GetLocationPoint(view);
                                    }
                                    else if (rtg1 != null)
                                    {
                                        alignTo = rtg1.GetLocationPoint(view);
                                    }
                                    else if (stg1 != null)
                                    {
                                        alignTo = stg1.GetLocationPoint(view);
                                    }
                                    break;
                                case AlignmentTypeT.Right:
                                case AlignmentTypeT.Top:
                                    alignTo = ee1.GetMaxPoint(view);
                                    break;
                                // Left and Bottom both measure from the minimum point.
                                default:
                                    alignTo = ee1.GetMinPoint(view);
                                    break;
                            }
                            ss.RollBack();
                        }
                        if (alignTo != null)
                        {
                            XYZ moveTo = null;
                            // This rotation is not inside the rolled-back sub-transaction, so it
                            // stays on the element.
                            ee2.RotateElement(Doc, origin,
                                viewNormal, angle2);
                            // Each case builds an offset along one axis from the matching point of
                            // the second element to the reference point; for Right, alignTo.X = 10
                            // and a maximum X of 7 give a move of (3, 0, 0).
                            switch (alignmentType)
                            {
                                case AlignmentTypeT.Top:
                                    XYZ maxPoint = ee2.GetMaxPoint(view);
                                    moveTo = new XYZ(0.0,
                                        alignTo.Y - maxPoint.Y,
                                        0.0);
                                    break;
                                case AlignmentTypeT.Right:
                                    maxPoint = ee2.GetMaxPoint(view);
                                    moveTo = new XYZ(alignTo.X - maxPoint.X,
                                        0.0,
                                        0.0);
                                    break;
                                case AlignmentTypeT.Bottom:
                                    XYZ minPoint = ee2.GetMinPoint(view);
                                    moveTo = new XYZ(0.0,
                                        alignTo.Y - minPoint.Y,
                                        0.0);
                                    break;
                                // Middle and Center measure against the insertion point, which is
                                // the tag location for tags and the mid-center point for text.
                                case AlignmentTypeT.Middle:
                                    XYZ insertionPoint = GetInsertionPoint(ee2,
                                        view, tg2, atg2, rtg2, stg2);
                                    moveTo = new XYZ(0.0,
                                        alignTo.Y - insertionPoint.Y,
                                        0.0);
                                    break;
                                case AlignmentTypeT.Center:
                                    insertionPoint = GetInsertionPoint(ee2,
                                        view, tg2, atg2, rtg2, stg2);
                                    moveTo = new XYZ(
                                        alignTo.X - insertionPoint.X, 0.0, 0.0);
                                    break;
                                default:
                                    minPoint = ee2.GetMinPoint(view);
                                    moveTo = new XYZ(
                                        alignTo.X - minPoint.X, 0.0, 0.0);
                                    break;
                            }
                            // Move to
                            if (moveTo != null)
                            {
                                ee2.MoveElement(Doc, moveTo);
                                // The element is turned back by the reference angle, so its net
                                // turn about origin is angle2 minus angle1; with angle2 = 0.5 and
                                // angle1 = 0.2 radians it ends turned by 0.3.
                                ee2.RotateElement(Doc,
                                    origin, viewNormal, -angle1);
                            }
                        }
                    }

                    // Reset leader
                    SetLeader(rtg1, tg1, stg1, atg1, hasLeader1);
                    SetLeader(rtg2, tg2, stg2, atg2, hasLeader2);
                    return true;
                }
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        // Return element location based on element type
        //
        private XYZ GetInsertionPoint(Element e2, View view,
            IndependentTag tg2, AreaTag atg2, RoomTag rtg2, SpaceTag stg2)
        {
            // The first non-null tag cast decides the point; when all four are null the element is
            // text and its mid-center point is used.
            XYZ res = null;
            // insertion point
            if (tg2 != null)
            {
                res = tg2.GetLocationPoint(view);
            }
            else if (atg2 != null)
            {
                res = atg2.GetLocationPoint(view);
            }
            else if (rtg2 != null)
            {
                res = rtg2.GetLocationPoint(view);
            }
            else if (stg2 != null)
            {
                res = stg2.GetLocationPoint(view);
            }
            else
            {
                // mid center of data box
                res = e2.get_MidCenterPoint(view);
            }
            return res;
        }

        // Return leader state
        //
        private bool GetLeader(RoomTag rtg1,
            IndependentTag tg1, SpaceTag stg1, AreaTag atg1)
        {
            // Checks room, independent, space and area tag in that order and returns the first
            // non-null one's HasLeader, or false when all are null.
            if (rtg1 != null)
            {
                return rtg1.HasLeader;
            }
            if (tg1 != null)
            {
                return tg1.HasLeader;
            }
            if (stg1 != null)
            {
                return stg1.HasLeader;
            }
            if (atg1 != null)
            {
                return atg1.HasLeader;
            }
            return false;
        }

        // Set leader state
        //
        private void SetLeader(RoomTag rtg1,
            IndependentTag tg1, SpaceTag stg1, AreaTag atg1, bool leader)
        {
            // Every non-null cast is set, not only the first, and each change is followed by
            // UpdateGraphics on Doc.
            if (rtg1 != null)
            {
                rtg1.HasLeader = leader;
                rtg1.UpdateGraphics(Doc);
            }
            if (tg1 != null)
            {
                tg1.HasLeader = leader;
                tg1.UpdateGraphics(Doc);
            }
            if (stg1 != null)
            {
                stg1.HasLeader = leader;
                stg1.UpdateGraphics(Doc);
            }
            if (atg1 != null)
            {
                atg1.HasLeader = leader;
                atg1.UpdateGraphics(Doc);
            }
        }
        #endregion
    }
}
