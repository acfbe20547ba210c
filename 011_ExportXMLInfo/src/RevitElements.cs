namespace ExportXMLInfo
{
    using System.Xml.Serialization;

    /// <summary>
    /// The exported elements: one solid entry per selected Revit element.
    /// </summary>
    [XmlRoot("RevitElements")]
    public class RevitElements
    {
        [XmlArrayItem("Solid")]
        public RevitElementsSolid[] Solids;
    }

    /// <summary>
    /// One exported element: its Revit id, the family entry it was exported under, its mark and
    /// type name, its rotation as a 4x4 matrix (16 values, column by column) and whether its smooth
    /// side is shown.
    /// </summary>
    public class RevitElementsSolid
    {
        public int RevitId;
        public string Name;
        public string Mark;
        public string TypeName;
        public double[] RotationMatrix;
        public bool ShowSmoothSide;

        [XmlArrayItem("SubComponent")]
        public RevitElementsSolidSubComponent[] SubComponents;
    }

    /// <summary>
    /// A sub-component of an exported family instance.
    /// </summary>
    public class RevitElementsSolidSubComponent
    {
        public int RevitId;
    }
}
