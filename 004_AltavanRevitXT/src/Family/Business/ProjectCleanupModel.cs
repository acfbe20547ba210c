using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Family.Business
{
    internal class ProjectCleanupModel
    {
        #region Member variables
        string _fname = string.Empty;
        List<ViewConfgurationData> _vcd = new List<ViewConfgurationData>();
        #endregion Member variables

        #region Constructor
        public ProjectCleanupModel(String fname)
        {
            _fname = fname;
        }
        #endregion Constructor

        #region Internal database methods
        /// <summary>
        /// remove all records associated 
        /// with the configuration name of the parameter
        /// </summary>
        /// <param name="vcd"></param>
        public void Delete(ViewConfgurationData vcd)
        {
            // The file is opened and closed on every call, and the finally block releases it even
            // when the query or delete throws, so later calls can open it again.
            var db = Db4objects.Db4o.Db4oEmbedded.OpenFile(Db4objects.Db4o.Db4oEmbedded.NewConfiguration(), _fname);
            try
            {
                // The null view list is a wildcard in query-by-example, so every record with this
                // configuration name matches, duplicates included. A null name would match all
                // records.
                var model = new ViewConfgurationData(vcd.ConfigurationNameProperty, null);
                foreach (ViewConfgurationData foundObject in db.QueryByExample(model))
                {
                    db.Delete(foundObject);
                }
            }
            finally { db.Close(); }
        }

        /// <summary>
        /// Update a field in the persistence collection.
        /// Primary key of the colletion cannot be changed.
        /// </summary>
        /// <param name="inputResponse"></param>
        /// <param name="vn"></param>
        public void Update(string inputResponse, List<string> vn)
        {
            var db = Db4objects.Db4o.Db4oEmbedded.OpenFile(Db4objects.Db4o.Db4oEmbedded.NewConfiguration(), _fname);
            try
            {
                var model = new ViewConfgurationData(inputResponse, null);
                foreach (ViewConfgurationData found in db.QueryByExample(model))
                {
                    // Objects returned by this open container are already known to it, so Store
                    // updates each one in place instead of adding a copy.
                    found.ViewNamesProperty = vn;
                    db.Store(found);
                }
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>
        /// get all entries in database
        /// of type 'ViewConfigurationData'
        /// </summary>
        /// <returns></returns>
        public List<ViewConfgurationData> GetAll()
        {
            var db = Db4objects.Db4o.Db4oEmbedded.OpenFile(Db4objects.Db4o.Db4oEmbedded.NewConfiguration(), _fname);
            try
            {
                var result = new List<ViewConfgurationData>();
                // ToList reads the whole result before Close, since the result set cannot be read
                // once the container is closed.
                result = db.Query<ViewConfgurationData>().ToList();
                return result;
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>
        /// add a new entry to database
        /// of type 'ViewConfigurationData' 
        /// by default.
        /// </summary>
        /// <param name="vcd"></param>
        public void Add(ViewConfgurationData vcd)
        {
            var db = Db4objects.Db4o.Db4oEmbedded.OpenFile(Db4objects.Db4o.Db4oEmbedded.NewConfiguration(), _fname);
            try
            {
                // No check for an existing name is made, so names can repeat. Update and Delete
                // then act on every record with that name.
                db.Store(vcd);
            }
            finally
            { db.Close(); }
        }
        #endregion Internal database methods
    }
}
