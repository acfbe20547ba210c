/*
 * Static helpers that read settings from NordeRo.ini, reach AutoCAD through COM and write the XML
 * description of exported elements. AcadUpdate calls GetFamilies and getSmoothSideFamilyNames to
 * build its selection lists, saveExportXmlInfo after the DWG export, and getAcadApplication last.
 * Each helper creates its own xx_IniEdit on the file, and no state is kept between calls.
 * getAcadApplication reports failures in message boxes and returns null. saveExportXmlInfo shows a
 * message for a failing family and carries on with the next one.
 */
namespace NordeRo.Revit
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using Autodesk.AutoCAD.Interop;
    using melrorio;
    using Autodesk.Revit;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using NordeRo.Resource;
    using Microsoft.Win32;
    using melrorio.Settings.Legacy;

    /// <summary>
    /// Reads its settings from NordeRo.ini, reopening the file for each call.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// Resolves a ProgID to its CLSID so that the matching registry key can be found; the
        /// returned HRESULT is not checked, and the code tests the Guid instead.
        /// </summary>
        [DllImport("ole32.dll", EntryPoint = "CLSIDFromProgID")]
        private static extern int CLSIDFromProgID([MarshalAs(UnmanagedType.LPWStr)] String lpszProgID, out Guid pclsid);

        /// <summary>
        /// Returns a running AutoCAD if one is registered under the ProgID, otherwise tries to
        /// start a new one; returns null when neither works.
        /// </summary>
        public static Autodesk.AutoCAD.Interop.AcadApplication getAcadApplication()
        {
            bool fatalError = false;
            Autodesk.AutoCAD.Interop.AcadApplication aApp = null;
            // Default ProgID; a non-empty AcadProgID entry in the ini replaces it, while an empty
            // or missing entry keeps the default.
            string progIDAcad = "AutoCAD.Application.19";
            melrorio.Settings.Legacy.xx_IniEdit ini = new melrorio.Settings.Legacy.xx_IniEdit(Constants.GetFileName("NordeRo.ini"));
            if (ini.Open())
            {
                string value = Constants.GetIniLANString(ini, String.Empty, "AcadProgID", false);
                if (!String.IsNullOrEmpty(value))
                {
                        progIDAcad = value;
                }
                ini.Close();
            }
            try
            {
                // GetActiveObject attaches to an instance already in the running object table; any
                // exception, such as none running or an unknown ProgID, falls through to starting
                // a new instance.
                aApp = (Autodesk.AutoCAD.Interop.AcadApplication)Marshal.GetActiveObject(progIDAcad);
            }
            catch
            {
                try
                {
                    Guid newGuid = Guid.Empty;
                    CLSIDFromProgID(progIDAcad, out newGuid);
                    Type objaAppType = null;
                    // Only when the ProgID resolves to a CLSID can the optional AcadPath setting
                    // be written into that class's registry entry before start-up.
                    if (newGuid != Guid.Empty)
                    {
                        if (ini.Open())
                        {
                            String sAcadPath = Constants.GetIniLANString(ini, String.Empty, "AcadPath", true);
                            if (!String.IsNullOrEmpty(sAcadPath))
                            {
                                // Only the directory part of AcadPath is kept and acad.exe is
                                // appended: "D:\Tools\acad.exe" and "D:\Tools\" both give
                                // "D:\Tools\acad.exe", but "D:\Tools" gives "D:\acad.exe".
                                sAcadPath = Path.Combine(Path.GetDirectoryName(sAcadPath), "acad.exe");
                                if (File.Exists(sAcadPath))
                                {
                                    try
                                    {
                                        //overwrite file path in registry if set in ini-file
                                        RegistryKey classesRoot = Registry.ClassesRoot.OpenSubKey("CLSID");
                                        if (classesRoot != null)
                                        {
                                            RegistryKey newGuidKey = classesRoot.OpenSubKey("{" + newGuid.ToString() + "}");
                                            if (newGuidKey != null)
                                            {
                                                // LocalServer32's default value is the command line
                                                // COM runs to launch the server. The key is opened
                                                // writable, which needs write access to that part of
                                                // HKEY_CLASSES_ROOT.
                                                RegistryKey acaddirKey = newGuidKey.OpenSubKey("LocalServer32", true);
                                                if (acaddirKey != null)
                                                {
                                                    if ((string)acaddirKey.GetValue("") != sAcadPath)
                                                    {
                                                        // The stored command line is the path followed by
                                                        // two spaces and /Automation.
                                                        acaddirKey.SetValue("", sAcadPath + "  /Automation");
                                                    }
                                                    acaddirKey.Close();
                                                }
                                                newGuidKey.Close();
                                            }
                                            classesRoot.Close();
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        MessageBox.Show(String.Format("Error while accessing LocalServer32 registry key:\n{0}", e.Message));
                                        // After a registry failure start-up still continues with
                                        // the existing registration; fatalError only suppresses
                                        // the generic message at the end.
                                        fatalError = true;
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(String.Format("{0} {1}", Translate.AcadNotFound, sAcadPath));
                                    // A missing acad.exe is reported the same way, and the launch
                                    // is still attempted with the current registration.
                                    fatalError = true;
                                }
                            }
                            ini.Close();
                        }
                        // Both branches get the type the same way; the CLSID branch differs only
                        // in the registry step above.
                        objaAppType = Type.GetTypeFromProgID(progIDAcad);
                    }
                    else
                    {
                        objaAppType = Type.GetTypeFromProgID(progIDAcad);
                    }
                    
                    if (objaAppType != null)
                    {
                        // Starts a new AutoCAD through COM; any exception here is caught below and
                        // reported as CannotCreateObject.
                        aApp = (Autodesk.AutoCAD.Interop.AcadApplication)Activator.CreateInstance(objaAppType, true);
                    }
                    else
                    {
                        MessageBox.Show("Error: cannot start AutoCAD based on ProgID provided:\n" + progIDAcad + "\n\nPlease verify setting \"AcadProgID\" in your configuration settings.",
                        "PriteVo Extensions",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                        fatalError = true;
                    }
                }
                catch
                {
                    MessageBox.Show(Translate.CannotCreateObject + " \"" + progIDAcad + "\"" + "\nPlease verify setting \"AcadProgID\" in your configuration settings.",
                    "PriteVo Extensions",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                    fatalError = true;
                }
            }

            // The generic message appears only when aApp is still null and no more specific
            // message has been shown.
            if (aApp == null && !fatalError)
            {
                MessageBox.Show("Error: failed to start AutoCAD for unknown reasons.\n\nPlease verify setting \"AcadProgID\" in your configuration settings.",
                    "PriteVo Extensions",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }

                    // Callers must check for null, which means AutoCAD could not be reached.
                    return aApp;
        }

        /// <summary>
        /// Builds one RevitElementsSolid for each element of refs matching each family name and
        /// saves them all to tmpPritevo.xml in TEMP. An element matching two names yields two
        /// solids with different Name values.
        /// </summary>
        public static void saveExportXmlInfo(List<Autodesk.Revit.DB.Element> refs, List<Autodesk.Revit.DB.FamilyInstance> smoothSideElements, List<string> families)
        {
            string markParamName = "Mark";
            melrorio.Settings.Legacy.xx_IniEdit iniM = new melrorio.Settings.Legacy.xx_IniEdit(Constants.GetFileName("NordeRo.ini"));
            if (iniM.Open())
            {
                // The parameter read as each solid's Mark defaults to "Mark" and can be renamed
                // through MarkParameterName.
                string value = Constants.GetIniLANString(iniM, String.Empty, "MarkParameterName", true);
                iniM.Close();
                if (!String.IsNullOrEmpty(value))
                {
                    markParamName = value;
                }
            }

            List<ExportXMLInfo.RevitElementsSolid> solidsColl = new List<ExportXMLInfo.RevitElementsSolid>();
            foreach (string catName in families)
            {
                try
                {
                    // Empty names, such as those produced by ",," in ExportedFamilies, are
                    // skipped.
                    if (catName != null && !String.IsNullOrEmpty(catName))
                    {
                        foreach (Autodesk.Revit.DB.Element element in FamilyFilter.getFamilyElements(refs, catName))
                        {
                            if (element != null)
                            {
                                ExportXMLInfo.RevitElementsSolid solid = new ExportXMLInfo.RevitElementsSolid();

                                // Rotation about Z: family instances and walls use the negated
                                // angle from their facing or orientation vector to the Y axis,
                                // measured around Z. A vertical direction keeps 0, floors use
                                // SpanDirectionAngle, and any other element type keeps 0.
                                double rot = 0.0;

                                Autodesk.Revit.DB.FamilyInstance fi = element as Autodesk.Revit.DB.FamilyInstance;
                                if (fi != null)
                                {
                                    // ensure not vertical!!!
                                    xx_GeVector3d dir = new xx_GeVector3d(fi.FacingOrientation.X, fi.FacingOrientation.Y, fi.FacingOrientation.Z);
                                    if (!dir.IsParallelTo(xx_GeVector3d.kZAxis))
                                    {
                                        rot = -dir.AngleTo(xx_GeVector3d.kYAxis, xx_GeVector3d.kZAxis);
                                    }
                                }
                                else
                                {
                                    Autodesk.Revit.DB.Wall wall = element as Autodesk.Revit.DB.Wall;
                                    if (wall != null)
                                    {
                                        // ensure not vertical!!!
                                        xx_GeVector3d dir = new xx_GeVector3d(wall.Orientation.X, wall.Orientation.Y, wall.Orientation.Z);
                                        if (!dir.IsParallelTo(xx_GeVector3d.kZAxis))
                                        {
                                            rot = -dir.AngleTo(xx_GeVector3d.kYAxis, xx_GeVector3d.kZAxis);
                                        }
                                    }
                                    else
                                    {
                                        Autodesk.Revit.DB.Floor floor = element as Autodesk.Revit.DB.Floor;
                                        if (floor != null)
                                        {
                                            rot = floor.SpanDirectionAngle;
                                        }
                                    }
                                }

                                List<double> trafo = new List<double>(16);
                                xx_GeMatrix3d mat = xx_GeMatrix3d.Rotation(rot, xx_GeVector3d.kZAxis, xx_GePoint3d.kOrigin);
                                bool bShowSmoothSide = false;
                                // A smooth-side instance hosted by this element replaces the
                                // rotation matrix with a frame built from its hand and facing
                                // orientation. If several are hosted, the last one in the list
                                // wins.
                                foreach (FamilyInstance f in smoothSideElements)
                                {
                                    if (f != null && f.Host != null && f.Host.Id == element.Id)
                                    {
                                        XYZ xDir = f.HandOrientation;
                                        XYZ yDir = f.FacingOrientation;
                                        XYZ zDir = -xDir.CrossProduct(yDir);

                                        xx_GeVector3d zDirXX = new xx_GeVector3d(zDir.X, zDir.Y, zDir.Z);
                                        // When the derived z axis is not parallel to world Z, x
                                        // and y are rebuilt around it: x = -(Z × zDir) and y =
                                        // zDir × (-x), both normalized, with zDir left unchanged.
                                        if (!zDirXX.IsParallelTo(xx_GeVector3d.kZAxis))
                                        {
                                            yDir = XYZ.BasisZ;
                                            xDir = -yDir.CrossProduct(zDir);
                                            xDir = xDir.Normalize();
                                            yDir = zDir.CrossProduct(-xDir);
                                            yDir = yDir.Normalize();
                                        }

                                        // zDir is passed in the second axis position and yDir in
                                        // the third.
                                        mat.SetCoordSystem(xx_GePoint3d.kOrigin, new xx_GeVector3d(xDir.X, xDir.Y, xDir.Z), new xx_GeVector3d(zDir.X, zDir.Y, zDir.Z), new xx_GeVector3d(yDir.X, yDir.Y, yDir.Z));

                                        bShowSmoothSide = true;
                                    }
                                }

                                solid.ShowSmoothSide = bShowSmoothSide;
                                // The 16 values are stored column by column: Values[0..3][0] fill
                                // indices 0 to 3, and the last column, Values[0..3][3], fills
                                // indices 12 to 15.
                                trafo.Add(mat.Values[0][0]);
                                trafo.Add(mat.Values[1][0]);
                                trafo.Add(mat.Values[2][0]);
                                trafo.Add(mat.Values[3][0]);
                                trafo.Add(mat.Values[0][1]);
                                trafo.Add(mat.Values[1][1]);
                                trafo.Add(mat.Values[2][1]);
                                trafo.Add(mat.Values[3][1]);
                                trafo.Add(mat.Values[0][2]);
                                trafo.Add(mat.Values[1][2]);
                                trafo.Add(mat.Values[2][2]);
                                trafo.Add(mat.Values[3][2]);
                                trafo.Add(mat.Values[0][3]);
                                trafo.Add(mat.Values[1][3]);
                                trafo.Add(mat.Values[2][3]);
                                trafo.Add(mat.Values[3][3]);
                                solid.RotationMatrix = trafo.ToArray();

                                solid.Name = catName;
                                String mark = "";
                                // Mark takes the last parameter whose definition name matches and
                                // stays "" when none does.
                                foreach (Autodesk.Revit.DB.Parameter param in element.Parameters)
                                {
                                    if (param.Definition.Name == markParamName)
                                    {
                                        mark = param.AsString();
                                    }
                                }
                                solid.Mark = mark;
                                Autodesk.Revit.DB.Element type = element.Document.GetElement(element.GetTypeId());
                                // TypeName is left unset when the element has no type element.
                                if (type != null)
                                    solid.TypeName = type.Name;
                                solid.RevitId = element.Id.IntegerValue;

                                // Sub-component ids are listed only for family instances that have
                                // any; otherwise SubComponents is left unset.
                                if (fi != null && fi.GetSubComponentIds() != null && fi.GetSubComponentIds().Count > 0)
                                {
                                    List<ExportXMLInfo.RevitElementsSolidSubComponent> subComponents = new List<ExportXMLInfo.RevitElementsSolidSubComponent>();
                                    foreach (ElementId id in fi.GetSubComponentIds())
                                    {
                                        ExportXMLInfo.RevitElementsSolidSubComponent sub = new ExportXMLInfo.RevitElementsSolidSubComponent();
                                        sub.RevitId = id.IntegerValue;
                                        subComponents.Add(sub);
                                    }

                                    if (subComponents.Count > 0)
                                    {
                                        solid.SubComponents = subComponents.ToArray();
                                    }
                                }

                                solidsColl.Add(solid);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception in saveExportXML!\n" + ex.Message);
                }
            }
            // The file is written even when no solids were collected, with an empty Solids array.
            ExportXMLInfo.RevitElements entry = new ExportXMLInfo.RevitElements();
            entry.Solids = solidsColl.ToArray();
            ExportXMLInfo.test.Save(entry, Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "tmpPritevo.xml"));
        }

        /// <summary>
        /// Returns the ExportedFamilies entries in their listed order, split on commas with empty
        /// entries kept and no trimming. "Walls,,Floors" gives three entries, the middle one empty,
        /// and " Floors" would not match Floors. An empty setting or an ini that fails to open
        /// yields an empty list.
        /// </summary>
        public static List<string> GetFamilies()
        {
            List<string> retList = new List<string>();
            melrorio.Settings.Legacy.xx_IniEdit ini = new melrorio.Settings.Legacy.xx_IniEdit(Constants.GetFileName("NordeRo.ini"));
            if (ini.Open())
            {
                string sFamilies = ini.GetString("ExportedFamilies");
                if (sFamilies.Length > 0)
                {
                    foreach (string sName in sFamilies.Split(new string[] { "," }, StringSplitOptions.None))
                    {
                        retList.Add(sName);
                    }
                }
                ini.Close();
            }
            return retList;
        }

        /// <summary>
        /// Concatenates the comma-separated names from the LANE, LANF and LANN keys in that order.
        /// Empty entries are dropped, but spaces are not trimmed and duplicates are kept. An ini
        /// that fails to open yields an empty list.
        /// </summary>
        public static List<string> getSmoothSideFamilyNames()
        {
            List<string> retList = new List<string>();
            melrorio.Settings.Legacy.xx_IniEdit ini = new melrorio.Settings.Legacy.xx_IniEdit(Constants.GetFileName("NordeRo.ini"));
            if (ini.Open())
            {
                string sFamiliesRound = ini.GetString("LANE_SmoothSideFamily", false);
                string sFamiliesRect = ini.GetString("LANF_SmoothSideFamily", false);
                string sFamiliesNatural = ini.GetString("LANN_SmoothSideFamily", false);

                if (!String.IsNullOrEmpty(sFamiliesRound))
                {
                    retList.AddRange(sFamiliesRound.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                }
                if (!String.IsNullOrEmpty(sFamiliesRect))
                {
                    retList.AddRange(sFamiliesRect.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                }
                if (!String.IsNullOrEmpty(sFamiliesNatural))
                {
                    retList.AddRange(sFamiliesNatural.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                }
                ini.Close();
            }
            return retList;
        }
    }
}
