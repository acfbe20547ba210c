// Stand-in for AutoCAD's drawing traits (Autodesk.AutoCAD.GraphicsInterface), not the real
// AutoCAD: the abstract colour, layer, fill and lighting settings a drawing program keeps while
// entities draw (008's preview control keeps them in CustomTraits).
using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public enum FillType { FillAlways = 1, FillNever = 2 }
    public enum Linetype { Solid = 0 }
    public enum ShadowFlags { ShadowsIgnore = 8 }
    public enum DefaultLightingType { OneLight = 0 }
    public enum SelectionFlags { }
    public enum LayerFlags { }

    public class Fill { }
    public class Mapper { }
    public class ToneOperatorParameters { }
    public struct PlotStyleDescriptor { }

    /// <summary>The traits of what an entity draws next.</summary>
    public abstract class DrawableTraits : RXObject
    {
        public enum HighlightProperty { }

        public abstract short Color { get; set; }
        public abstract EntityColor TrueColor { get; set; }
        public abstract ObjectId Layer { get; set; }
        public abstract ObjectId LineType { get; set; }
        public abstract double LineTypeScale { get; set; }
        public abstract LineWeight LineWeight { get; set; }
        public abstract Linetype LinePattern { get; set; }
        public abstract double Thickness { get; set; }
        public abstract FillType FillType { get; set; }
        public abstract Fill Fill { get; set; }
        public abstract Transparency Transparency { get; set; }
        public abstract int DrawFlags { get; set; }
        public abstract ObjectId Material { get; set; }
        public abstract Mapper Mapper { get; set; }
        public abstract ObjectId VisualStyle { get; set; }
        public abstract PlotStyleDescriptor PlotStyleDescriptor { get; set; }
        public abstract bool Sectionable { get; set; }
        public abstract bool SelectionOnlyGeometry { get; set; }
        public abstract SelectionFlags SelectionFlags { get; set; }
        public abstract ShadowFlags ShadowFlags { get; set; }
        [Obsolete]
        public abstract void SetSelectionMarker(IntPtr markerId);
        public abstract void SetupForEntity(Entity entity);
        protected abstract void SetLayerFlags(LayerFlags flags);
        public abstract object GetHighlightProperty(HighlightProperty propertyType);
        public abstract void SetHighlightProperty(HighlightProperty propertyType, object value);
    }

    /// <summary>Adds the lighting and background of a viewport.</summary>
    public abstract class ViewportTraits : DrawableTraits
    {
        public abstract Colors.Color AmbientLightColor { get; set; }
        public abstract ObjectId Background { get; set; }
        public abstract double Brightness { get; set; }
        public abstract double Contrast { get; set; }
        public abstract bool DefaultLightingOn { get; set; }
        public abstract DefaultLightingType DefaultLightingType { get; set; }
        public abstract ObjectId RenderEnvironment { get; set; }
        public abstract ObjectId RenderSettings { get; set; }
        public abstract ToneOperatorParameters ToneOperatorParameters { get; set; }
        public abstract void AddLight(ObjectId lightId);
    }
}
