using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using melrorio.Settings.Legacy;

namespace NordeRo.Acad
{
    /// <summary>The kind of a SectionView; the Dutch and French lists keep the same numbers.</summary>
    public enum SectionViewType { Section = 0, View = 1 }
    public enum SectionViewTypeNL { Snede = 0, Zicht = 1 }
    public enum SectionViewTypeFR { Section = 0, Vue = 1 }
    public enum NonOui { Non = 0, Oui = 1 }
    public enum NeeJa { Nee = 0, Ja = 1 }

    /// <summary>
    /// One exported Revit element (with its sub components) in a drawing, the elements near it, and
    /// the views and sections to generate of it.
    /// </summary>
    public class ViewedObjects
    {
        public ViewedObjects(ObjectIdCollection ids, ObjectIdCollection nearbyIds)
        {
            ObjectIds = ids;
            ObjectsNearbyIds = nearbyIds;
            ViewsAndSections = new List<SectionView>();
        }

        public ObjectIdCollection ObjectIds { get; private set; }
        public ObjectIdCollection ObjectsNearbyIds { get; private set; }
        public List<SectionView> ViewsAndSections { get; private set; }
        public bool ShowSmoothSide { get; set; }

        /// <summary>
        /// Appends the view or section that the record describes, drawn round the objects with the
        /// margin. The record is "name,section(0)/view(1),X;Y;Z direction[,depth %,view depth[,flipped]]",
        /// as SectionView.ViewString writes it and the defaults in NordeRo.ini keep it.
        /// </summary>
        public void CreateSectionViews(string record, double margin)
        {
            if (ObjectIds.Count == 0) return;
            string[] fields = record.Split(',');
            string[] dir = fields[2].Split(';');
            var view = new SectionView(ObjectIds[0].Database);
            view.Name = fields[0];
            view.IsView = fields[1] == "1";
            view.Direction = new Vector3d(Number(dir[0]), Number(dir[1]), Number(dir[2]));
            if (fields.Length > 3) view.Depth = Number(fields[3]);
            if (fields.Length > 4) view.AbsoluteViewDepth = Number(fields[4]);
            if (fields.Length > 5) view.Flipped = fields[5] == "1";
            view.Margin = margin;
            DBObjectCollection ents = new DBObjectCollection();
            using (Transaction tr = ObjectIds[0].Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ObjectIds) ents.Add(tr.GetObject(id, OpenMode.ForRead));
                tr.Commit();
            }
            view.ResetExtents(ents);
            view.RecalculatePoints();
            ViewsAndSections.Add(view);
        }

        private static double Number(string text) { return double.Parse(text, CultureInfo.InvariantCulture); }

        /// <summary>Shows or hides the objects, the objects near them and the outlines of their views.</summary>
        public void setVisibility(bool visible)
        {
            foreach (ObjectIdCollection ids in new[] { ObjectIds, ObjectsNearbyIds })
            {
                if (ids.Count == 0) continue;
                using (Transaction tr = ids[0].Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in ids) ((Entity)tr.GetObject(id, OpenMode.ForWrite)).Visible = visible;
                    tr.Commit();
                }
            }
            foreach (SectionView view in ViewsAndSections) view.SetVisible(visible);
        }

        /// <summary>
        /// Checks the views named in the family's "Checked" list of NordeRo.ini and unchecks the
        /// others; without that list every view stays as it is.
        /// </summary>
        public void SetListChecks(string family)
        {
            xx_IniEdit ini = new xx_IniEdit(Constants.GetFileName("NordeRo.ini"));
            if (!ini.Open()) return;
            string list = "";
            bool found = ini.GetString("[" + family + "]Checked", ref list);
            ini.Close();
            if (!found) return;
            var names = new List<string>(list.Split(','));
            foreach (SectionView view in ViewsAndSections) view.Checked = names.Contains(view.Name);
        }
    }
}
