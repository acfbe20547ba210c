/*
 * Forms the base of one cleanup check in an AutoCAD cleanup wizard. Filter patterns for object
 * type, layer, color and block name are fixed at construction, and GetFilteredEntities matches
 * them against entities in the current selection or in model space. The base Run must be called
 * first, because it stores the wizard and the preview flag that HasPermission and the ini lookups
 * depend on. HasPermission then either records a correction for preview or asks the user through a
 * dialog, and FixAll or IgnoreAll can make that answer stick for later corrections. RollBack
 * erases the temporary objects of the corrections recorded in preview.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.Windows.Forms;







namespace melrorio.Acad.CleanupComponents
{
    public class xx_CleanupFunction
    {
        #region Getables
        /// <summary>
        /// GetIniSettingDouble removes the spaces and slashes from this key to build the ini
        /// section name.
        /// </summary>
        public string Key
        {
            get
            {
                return m_key;
            }
        }


        /// <summary>
        /// Once this is true, HasPermission answers yes for every later correction without showing
        /// the dialog; IgnoreAll is tested first, so it wins if both are set.
        /// </summary>
        public bool FixAll
        {
            get
            {
                return m_fixAll;
            }
            set
            {
                m_fixAll = value;
            }
        }
        
        public bool IgnoreAll
        {
            get
            {
                return m_ignoreAll;
            }
            set
            {
                m_ignoreAll = value;
            }
        }

        public xx_CleanupFunctionStatus Status
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
            }
        }

        /// <summary>
        /// Holds only the corrections recorded in preview mode; Run and RollBack both empty it.
        /// </summary>
        public List<xx_CleanupCorrection> Corrections
        {
            get
            {
                return m_corrections;
            }
        }

        /// <summary>
        /// A pattern of "*" turns off the filter on this property; any other value is
        /// wildcard-matched in GetFilteredEntities.
        /// </summary>
        public string ObjectType
        {
            get
            {
                return m_objectType;
            }
        }

        public string Layer
        {
            get
            {
                return m_layer;
            }
        }

        public string Color
        {
            get
            {
                return m_color;
            }
        }

        public string BlockName
        {
            get
            {
                return m_blockName;
            }
        }
        #endregion //getables

        /// <summary>
        /// Falls back to 0.0001 when the ini file holds no value for this function.
        /// </summary>
        public double GetPrecision()
        {
            return GetIniSettingDouble("Precision");
        }

        /// <summary>
        /// Reads from section "Cleanup/" plus the stripped key, so a key of "Zero Length/Lines"
        /// gives "Cleanup/ZeroLengthLines"; m_wizard is set only by Run, so Run must come first.
        /// </summary>
        public double GetIniSettingDouble(string setting)
        {
            double defaultSetting = 0.0001;

            melrorio.Settings.xx_Settings iniFile =
                new melrorio.Settings.xx_Settings(m_wizard.IniFilename);

            string key = Key.Replace(" ", "");
            key = key.Replace("/", "");

            Nullable<double> doubleValue = 
                iniFile.QueryValue<Nullable<double>>(
                "Cleanup/" + key, setting, 0.0);

            // Only a null result keeps the 0.0001 default; any value returned, including 0,
            // replaces it.
            if (doubleValue != null)
            {
                defaultSetting = (double)doubleValue;
            }


            return defaultSetting;
        }


        string m_key = "";
        xx_CleanupFunctionStatus m_status = xx_CleanupFunctionStatus.NotExcecutedYet;
        List<string> m_errors = new List<string>();
        List<xx_CleanupCorrection> m_corrections = null;

        string m_objectType = "";
        string m_layer = "";
        string m_color = "";
        string m_blockName = "";
        /// <summary>
        /// Set by Run; when true, HasPermission records corrections instead of asking about them.
        /// </summary>
        bool m_preview = false;

        protected bool m_fixAll = false;
        protected bool m_ignoreAll = false;
        /// <summary>
        /// Carries the dialog's show-original choice from one correction dialog to the next.
        /// </summary>
        bool m_showOriginal = false;
        

        public xx_CleanupFunction(string key, string type, 
                                    string layer, string color,
                                    string blockname)
        {
            m_key = key;
            m_objectType = type;
            m_layer = layer;
            m_color = color;
            m_blockName = blockname;
            m_corrections = new List<xx_CleanupCorrection>();
        }

        xx_CleanupWizard m_wizard;
        /// <summary>
        /// Overrides should call this base so that old corrections are cleared and the wizard and
        /// preview mode are stored before HasPermission runs.
        /// </summary>
        public virtual bool Run(xx_CleanupWizard dialog, bool preview)
        {
            m_corrections.Clear();
            m_wizard = dialog;
            m_preview = preview;
            // by default just pass to true, so 
            // those functions not override this virtual function
            // will still run
            return true;
        }

        public void AddCorrection(xx_CleanupCorrection correction)
        {
            m_corrections.Add(correction);
        }

        /// <summary>
        /// An empty collection means GetFilteredEntities scans the whole model space.
        /// </summary>
        ObjectIdCollection m_selection = new ObjectIdCollection();
        public ObjectIdCollection Selection
        {
            get
            {
                return m_selection;
            }
            set
            {
                m_selection = value;
            }
        }

        /// <summary>
        /// Each id passes only if it opens as an Entity and matches every active pattern in turn:
        /// type, then layer, then color index, then block name for block references.
        /// </summary>
        public ObjectIdCollection GetFilteredEntities()
        {
            bool retval = true;

            Entity ent = null;

            ObjectIdCollection ids = new ObjectIdCollection();
            ObjectIdCollection modelSpaceEntityIds = new ObjectIdCollection();

            using (Transaction xlatetr =
                        HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    // With no selection, every id in model space is collected, including ids the
                    // Entity cast later drops.
                    if (m_selection.Count == 0)
                    {
                        BlockTable openBT =
                                xlatetr.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId,
                                                OpenMode.ForRead) as BlockTable;

                        BlockTableRecord btMS =
                            xlatetr.GetObject(openBT[BlockTableRecord.ModelSpace],
                                            OpenMode.ForRead) as BlockTableRecord;


                        using (BlockTableRecordEnumerator btr = btMS.GetEnumerator())
                        {
                            while (btr.MoveNext())
                            {

                                ObjectId objId = btr.Current;
                                modelSpaceEntityIds.Add(objId);
                            }
                        }
                    }
                    else
                    {
                        // The caller's collection is used as is and is not copied.
                        modelSpaceEntityIds = m_selection;
                    }


                    foreach (ObjectId objId in modelSpaceEntityIds)
                    {

                        retval = true;

                        // Objects that are not entities come back null from the cast and are
                        // skipped.
                        ent = xlatetr.GetObject(objId, OpenMode.ForRead) as Entity;

                        if (ent != null)
                        {
                            string entType = xx_CleanupUtilities.GetEntityName(ent);
                            string colorIndex = "";
                            string layer = "";
                            // The "*" default never reaches a test, because the block name is only
                            // checked for block references.
                            string blockName = "*";

                            // Color is matched as the index text, so a pattern of "256" picks
                            // entities whose color is ByLayer and "1" picks index 1.
                            colorIndex = ent.ColorIndex.ToString();
                            layer = ent.Layer;


                            if (entType == "BlockReference")
                            {
                                BlockReference blockRef = ent as BlockReference;
                                if (blockRef != null)
                                {
                                    blockName = blockRef.Name;
                                }
                            }

                            // Each test runs only if the previous ones passed, so the first
                            // mismatch leaves retval false.
                            if (retval)
                            {
                                if (ObjectType != "*")
                                {
                                    retval = xx_String.WildcardMatch(entType, ObjectType);
                                }
                            }
                            if (retval)
                            {
                                if (Layer != "*")
                                {
                                    retval = xx_String.WildcardMatch(layer, Layer);
                                }
                            }
                            if (retval)
                            {
                                if (Color != "*")
                                {
                                    retval = xx_String.WildcardMatch(colorIndex, Color);
                                }
                            }
                            if ((retval) && (entType == "BlockReference"))
                            {
                                if (BlockName != "*")
                                {
                                    retval = xx_String.WildcardMatch(blockName, BlockName);
                                }
                            }
                            if (retval)
                            {
                                ids.Add(objId);
                            }
                        }
                    }
                    xlatetr.Commit();
                }
                catch (System.Exception e)
                {
                    // If an exception is thrown, it is reported and the ids gathered before it are
                    // still returned.
                    xx_Debug.Fail("Error getting filtered entities", 21001, e);
                }
            }
            return ids;

        }

        /// <summary>
        /// Returns true only when the fix may be applied now; preview mode always returns false.
        /// </summary>
        public bool HasPermission(xx_CleanupCorrection correction)
        {
            bool retval = false;
            // In preview mode the correction is only recorded so it can be shown and rolled back
            // later. Nothing is applied, but its fix is shown at once (originals hidden, copies
            // shown), so the rest of the run sees the previewed drawing.
            if (m_preview)
            {
                AddCorrection(correction);
                correction.ShowFixed();
            }
            else
            {
                if (!m_ignoreAll)
                {
                    if (m_fixAll)
                    {
                        retval = true;
                    }
                    else
                    {
                        // The wizard is hidden while the modal dialog is open and shown again once
                        // it closes.
                        m_wizard.Hide();

                        xx_CorrectionDialog corDialog = 
                            new xx_CorrectionDialog(correction, m_showOriginal);

                        corDialog.StartPosition = FormStartPosition.CenterParent;
                        DialogResult dr = corDialog.ShowDialog(m_wizard); 
                        // The checkbox state is kept so the next dialog opens with the same
                        // choice.
                        m_showOriginal = corDialog.ShowOriginal;

                        xx_CorrectionDialog.xx_CorrectionButton btn;
                        btn = corDialog.ClickedButton;


                        // Any button not listed here, such as closing the dialog, leaves retval
                        // false, so nothing is fixed.
                        switch (btn)
                        {
                        case xx_CorrectionDialog.xx_CorrectionButton.Ignore:
                            { retval = false; break; }
                        case xx_CorrectionDialog.xx_CorrectionButton.Fix:
                            { retval = true; break; }
                        case xx_CorrectionDialog.xx_CorrectionButton.IgnoreAll:
                            { retval = false; m_ignoreAll = true; break; }
                        case xx_CorrectionDialog.xx_CorrectionButton.FixAll:
                            { retval = true; m_fixAll = true; break; }
                        }
                        m_wizard.Show();
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Undoes a preview: each recorded correction erases its temporary objects, then the list
        /// is emptied so the same objects are not erased twice.
        /// </summary>
        public void RollBack()
        {
            foreach (xx_CleanupCorrection correction in m_corrections)
            {
                correction.EraseTemporaryObjects();
            }
            m_corrections.Clear();
        }

    }
}
