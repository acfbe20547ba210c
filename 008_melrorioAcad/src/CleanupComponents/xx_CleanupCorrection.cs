using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace melrorio.Acad.CleanupComponents
{
    /// <summary>
    /// One proposed cleanup change: the original entities it changes or removes, the temporary
    /// entities that show the fixed result, and optionally the point where it happens.
    /// </summary>
    public class xx_CleanupCorrection
    {
        private string m_description;
        private ObjectIdCollection m_temporaryObjectIds;
        private ObjectIdCollection m_originalIds;
        private ObjectIdCollection m_shownOriginalIds = new ObjectIdCollection();
        private Point3d? m_location;

        public xx_CleanupCorrection(string description, ObjectIdCollection temporaryObjectIds, ObjectIdCollection originalIds)
            : this(description, temporaryObjectIds, originalIds, null)
        {
        }

        public xx_CleanupCorrection(string description, ObjectIdCollection temporaryObjectIds, ObjectIdCollection originalIds, Point3d? location)
        {
            m_description = description;
            m_temporaryObjectIds = temporaryObjectIds;
            m_originalIds = originalIds;
            m_location = location;
            using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in originalIds)
                {
                    Entity ent = id.IsErased ? null : tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent != null && ent.Visible) m_shownOriginalIds.Add(id);
                }
                tr.Commit();
            }
        }

        public string Description { get { return m_description; } }
        public ObjectIdCollection TemporaryObjectIds { get { return m_temporaryObjectIds; } }
        /// <summary>
        /// The originals that were shown when the correction was made: showing the fix hides them,
        /// showing the original (and the correction dialog) shows them again. A hidden original,
        /// such as the entity an Unhide shows, is left hidden.
        /// </summary>
        public ObjectIdCollection OriginalIds { get { return m_shownOriginalIds; } }
        /// <summary>
        /// Null when the correction was made without a location.
        /// </summary>
        public Point3d? Location { get { return m_location; } }

        /// <summary>
        /// Hides the originals and shows the temporary objects.
        /// </summary>
        public void ShowFixed()
        {
            SetVisibility(m_shownOriginalIds, m_temporaryObjectIds);
        }

        /// <summary>
        /// Hides the temporary objects and shows the originals that were shown.
        /// </summary>
        public void ShowOriginal()
        {
            SetVisibility(m_temporaryObjectIds, m_shownOriginalIds);
        }

        /// <summary>
        /// Erases the temporary objects. An id that is also an original is an entity of the
        /// drawing, not a temporary one, and is kept.
        /// </summary>
        public void EraseTemporaryObjects()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in m_temporaryObjectIds)
                {
                    if (!id.IsErased && !m_originalIds.Contains(id))
                    {
                        tr.GetObject(id, OpenMode.ForWrite).Erase(true);
                    }
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// The shown set is made visible last, so an id in both sets ends visible.
        /// </summary>
        private static void SetVisibility(ObjectIdCollection hide, ObjectIdCollection show)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in hide)
                {
                    Entity ent = id.IsErased ? null : tr.GetObject(id, OpenMode.ForWrite) as Entity;
                    if (ent != null) ent.Visible = false;
                }
                foreach (ObjectId id in show)
                {
                    Entity ent = id.IsErased ? null : tr.GetObject(id, OpenMode.ForWrite) as Entity;
                    if (ent != null) ent.Visible = true;
                }
                tr.Commit();
            }
        }
    }
}
