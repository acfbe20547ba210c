/*
 * Gives the graphics system a ViewportTraits object that holds the drawing traits of a preview.
 * Layer, linetype, line weight, line pattern, fill, fill type, transparency, material, visual
 * style, draw flags, selection flags and tone parameters are kept in private fields, so whatever
 * the drawing code sets is read back unchanged. Many other traits return fixed values, such as no
 * background, brightness and contrast of 1.0, default lighting on with one light, shadows ignored,
 * zero thickness and a linetype scale of 1.0, and their setters drop the value. Color and
 * TrueColor share one field, so setting either changes what the other returns.
 */
using System;
//
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

namespace melrorio.Acad
{
    public class CustomTraits : ViewportTraits
    {
        public override Autodesk.AutoCAD.Colors.Color AmbientLightColor
        {
            get
            {
                // Each read returns a newly built default Color, so changing the returned object
                // or calling the setter has no effect on later reads.
                Autodesk.AutoCAD.Colors.Color color = new Autodesk.AutoCAD.Colors.Color();
                return color;
            }
            set
            {
            }
        }

        public override ObjectId Background
        {
            get
            {
                // ObjectId.Null means no background object is linked to this preview.
                return ObjectId.Null;
            }
            set
            {               
            }
        }

        public override double Brightness
        {
            get
            {
                // Brightness and Contrast stay at 1.0 because their setters keep nothing.
                return 1.0;
            }
            set
            {
            }
        }

        public override double Contrast
        {
            get
            {
                return 1.0;
            }
            set
            {
            }
        }

        public override bool DefaultLightingOn
        {
            get
            {
                // Default lighting is reported on with a single light, whatever the caller sets.
                return true;
            }
            set
            {
            }
        }

        public override DefaultLightingType DefaultLightingType
        {
            get
            {
                return DefaultLightingType.OneLight;
            }
            set
            {
            }
        }

        public override ObjectId RenderEnvironment
        {
            get
            {
                // No render environment object is linked; the getter always yields ObjectId.Null.
                return ObjectId.Null;
            }
            set
            {
                throw new System.Exception("The method or operation is not implemented: RenderEnvironment");
            }
        }

        public override ObjectId RenderSettings
        {
            get
            {
                // No render settings object is linked; the getter always yields ObjectId.Null.
                return ObjectId.Null;
            }
            set
            {
                throw new System.Exception("The method or operation is not implemented: RenderSettings");
            }
        }

        public override void AddLight(ObjectId lightId)
        {
            throw new System.Exception("The method or operation is not implemented: AddLight");
        }

        /// <summary>
        /// Layer flags passed in are ignored; nothing is stored.
        /// </summary>
        protected override void SetLayerFlags(LayerFlags flags)
        {

        }

        public override void SetupForEntity(Entity entity)
        {
            throw new System.Exception("The method or operation is not implemented: SetupForEntity");
        }


        /// <summary>
        /// Reads the ACI index out of mTrueColor, the same field TrueColor uses; setting an index
        /// such as 1 replaces mTrueColor with an ACI color of index 1, so TrueColor then reports
        /// ColorMethod.ByAci with index 1.
        /// </summary>
        public override short Color
        {
            get
            {
                return mTrueColor.ColorIndex;
            }
            set
            {
                mTrueColor = new EntityColor(ColorMethod.ByAci, value);
            }
        }

        public override PlotStyleDescriptor PlotStyleDescriptor
        {
            get
            {
                // Returns the zero value of the descriptor struct on every read; assignments are
                // discarded.
                return default(PlotStyleDescriptor);
            }
            set
            {
            }
        }

        
        /// <summary>
        /// Starts at 0, meaning no draw flags set, and holds whatever value is assigned next.
        /// </summary>
        private int mDrawFlags = 0;

        public override int DrawFlags
        {
            get
            {

                return mDrawFlags;
            }
            set
            {
                mDrawFlags = value;
            }
        }

        /// <summary>
        /// Starts at alpha 255, which the Transparency byte constructor treats as fully opaque.
        /// </summary>
        private Transparency mTransparancy = new Transparency(255);

        public override Transparency Transparency
        {
            get
            {

                return mTransparancy;
            }
            set
            {
                mTransparancy = value;
            }
        }

        /// <summary>
        /// Closed shapes are drawn unfilled until a caller sets another fill type.
        /// </summary>
        private FillType mFillType = FillType.FillNever;


        public override FillType FillType
        {
            get
            {

                return mFillType;
            }
            set
            {
                mFillType = value;
            }
        }

        /// <summary>
        /// ObjectId.Null until the drawing code assigns a layer.
        /// </summary>
        private ObjectId mLayer = ObjectId.Null;

        public override ObjectId Layer
        {
            get
            {
                return mLayer;
            }
            set
            {
                mLayer = value;
            }
        }

        private ObjectId mLineType = ObjectId.Null;

        public override ObjectId LineType
        {
            get
            {

                return mLineType;
            }
            set
            {
                mLineType = value;
            }
        }

        public override double LineTypeScale
        {
            get
            {
                // Fixed at 1.0, so linetype patterns are never scaled by this trait.
                return 1.0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Starts at the default line weight until one is assigned.
        /// </summary>
        private LineWeight mLineWeight = LineWeight.ByLineWeightDefault;
        public override LineWeight LineWeight
        {
            get
            {
                return mLineWeight;
            }
            set
            {
                mLineWeight = value;
            }

        }

        /// <summary>
        /// One Fill instance is created per traits object and returned as is until replaced.
        /// </summary>
        private Autodesk.AutoCAD.GraphicsInterface.Fill mFill = new Autodesk.AutoCAD.GraphicsInterface.Fill();
        public override Autodesk.AutoCAD.GraphicsInterface.Fill Fill
        {
            get
            {
                return mFill;
            }
            set
            {
                mFill = value;
            }
        }

        /// <summary>
        /// Starts solid, so lines are drawn without a dash pattern until one is set.
        /// </summary>
        private Autodesk.AutoCAD.GraphicsInterface.Linetype mLinePattern = Autodesk.AutoCAD.GraphicsInterface.Linetype.Solid;
        public override Autodesk.AutoCAD.GraphicsInterface.Linetype LinePattern
        {
            get
            {
                return mLinePattern;
            }
            set
            {
                mLinePattern = value;
            }
        }

        public override Mapper Mapper
        {
            get
            {
                // No mapper is supplied; the getter always returns null.
                return null;
            }
            set
            {
                throw new System.Exception("The method or operation is not implemented: Mapper");
            }
        }

        /// <summary>
        /// ObjectId.Null until a material is assigned.
        /// </summary>
        private ObjectId m_materialId = ObjectId.Null;
        public override ObjectId Material
        {
            get
            {
                return m_materialId;
            }
            set
            {
                m_materialId = value;
            }
        }

        public override bool Sectionable
        {
            get
            {
                // Geometry is reported as sectionable on every read.
                return true;
            }
            set
            {
            }
        }

        public override bool SelectionOnlyGeometry
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Marker values are ignored; nothing is stored.
        /// </summary>
        [Obsolete()]
        public override void SetSelectionMarker(IntPtr markerId)
        {
        }

        public override ShadowFlags ShadowFlags
        {
            get
            {
                // Shadows are ignored for every entity drawn through these traits.
                return Autodesk.AutoCAD.GraphicsInterface.ShadowFlags.ShadowsIgnore;
            }
            set
            {
            }
        }

        /// <summary>
        /// Starts at the enum's zero value.
        /// </summary>
        private SelectionFlags mSelFlags = default(SelectionFlags);

        public override SelectionFlags SelectionFlags
        {
            get
            {
                return mSelFlags;
            }
            set
            {
                mSelFlags = value;
            }
        }

        /// <summary>
        /// A default tone operator parameter object is created once and returned until replaced.
        /// </summary>
        private ToneOperatorParameters mToneOperatorParameters = new Autodesk.AutoCAD.GraphicsInterface.ToneOperatorParameters();
        public override ToneOperatorParameters ToneOperatorParameters
        {
            get
            {
                return mToneOperatorParameters;
            }
            set
            {
                mToneOperatorParameters = value;
            }
        }

        public override double Thickness
        {
            get
            {
                // Thickness stays 0.0, so no extrusion thickness is applied.
                return 0.0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Starts ByBlock; the Color setter overwrites it with an ACI color.
        /// </summary>
        private EntityColor mTrueColor = new EntityColor(ColorMethod.ByBlock);
        public override EntityColor TrueColor
        {
            get
            {
                return mTrueColor;
            }
            set
            {
                mTrueColor = value;
            }
        }

        public override ObjectId VisualStyle
        {
            get
            {
                // Returns the visual style stored in mVisualStyle, which starts as ObjectId.Null.
                return mVisualStyle;
            }
            set
            {
                mVisualStyle = value;
            }
        }

        private ObjectId mVisualStyle = ObjectId.Null;

        /// <summary>
        /// No highlight properties are kept: every lookup yields null and SetHighlightProperty
        /// ignores its input.
        /// </summary>
        public override object GetHighlightProperty(DrawableTraits.HighlightProperty propertyType)
        {
            return null;
        }

        public override void SetHighlightProperty(DrawableTraits.HighlightProperty propertyType, object value)
        {

        }
    }
}
