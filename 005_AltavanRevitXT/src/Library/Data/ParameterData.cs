using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.Revit.DB;
using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Library.Data
{
	/// <summary>
	/// A wrapper for a parameter
	/// </summary>
	public class ParameterData
	{
		/// <summary>
		/// These constants hold property names as strings, e.g. "ParameterTypeObj", so they must
		/// change along with any property rename.
		/// </summary>
		public const string PARAMETER_NAME_PROPERTY = "ParameterName";
		
		public const string PARAMETER_DESCRIPTION_PROPERTY = "ParameterDescription";
		
		public const string PARAMETER_GROUP_PROPERTY = "ParameterGroup";

	    public const string PARAMETER_TYPE_PROPERTY = "ParameterTypeObj";

	    public const string INSTANCE_STRING_PROPERTY = "InstanceColumn";
		
		public const string SHARED_STRING_PROPERTY = "SharedColumn";
		
		public const string BUILTIN_STRING_PROPERTY = "BuiltinColumn";
		
		public const string READONLY_STRING_PROPERTY = "ReadOnlyColumn";

	    public const string FORMULA_STRING_PROPERTY = "FormulaColumn";

	    public const string TYPE_STRING_PROPERTY = "TypeColumn";
        
		/// <summary>
		/// The name of the parameter
		/// </summary>
		public string ParameterName { get; set; }

		/// <summary>
		/// A description for the parameter
		/// </summary>
		public string ParameterDescription
		{
		    // Builds a composite format from the name, then " {1}" for instance parameters, then
		    // "{2}" for shared ones. A shared instance parameter "Width" gives "Width " plus the
		    // localized instance text plus "*". Placeholders left out of the format simply ignore
		    // their arguments.
		    get
		    {
                string x = string.Empty;

		        x = x.ConcatWith("{0}"); // The Parameter Name

		        if (this.IsInstance)
		         x = x.ConcatWith(" {1}"); // Instance

		        if (this.IsShared)
		         x = x.ConcatWith("{2}");
		       
                return string.Format(x,
                    this.ParameterName,
                    Locale._T("default_parameter_string"),
                    "*"
                    );
		    }
		}

		/// <summary>
		/// The name of the parameter group
		/// </summary>
		public string ParameterGroup { get; set; }
        
        public BuiltInParameterGroup ParameterGroupObj { get; set; }

	    public ParameterType ParameterTypeObj { get; set; }

	    /// <summary>
	    /// The grid column texts below show a localized marker when the flag is set and an empty
	    /// string otherwise.
	    /// </summary>
	    [ReadOnly(true)]
	    public string InstanceColumn
	    {
	        get
	        {
                if (this.IsInstance)
                    return Locale._T("default_parameter_string");
	            return string.Empty;
	        }
	    }

	    [ReadOnly(true)]
	    public string SharedColumn
	    {
	        get {
                if (this.IsShared)
                    return Locale._T("shared_parameter_string");
                return string.Empty;
	        }
	    }

	    [ReadOnly(true)]
	    public string BuiltinColumn
        {
            get
            {
                if (this.IsBuiltin)
                    return Locale._T("x");
                return string.Empty;
            }
        }

	    [ReadOnly(true)]
	    public string ReadOnlyColumn
        {
            get
            {
                if (this.IsReadOnly)
                    return Locale._T("o");
                return string.Empty;
            }
        }

	    [ReadOnly(true)]
	    public string FormulaColumn
        {
            get
            {
                if (this.HasFormula)
                    return Locale._T("f");
                return string.Empty;
            }
        }

	    [ReadOnly(true)]
	    public string TypeColumn
	    {
	        get { return this.ParameterTypeObj.ToDescription(); }
	    }

		/// <summary>
		/// Reference to the underlying parameter object
		/// </summary>
		public Parameter ParameterObj { get; set; }

		/// <summary>
		/// Reference to the underlying family parameter object
		/// </summary>
		public FamilyParameter FamilyParameterObj { get; set; }

		/// <summary>
		/// Indicates if the parameter is shared or not
		/// </summary>
		public bool IsShared { get; set; }

		/// <summary>
		/// Indicator if parameter is instance
		/// </summary>
		public bool IsInstance { get; set; }

		/// <summary>
		/// Indicates if the parameter value can be changed
		/// </summary>
		public bool CanChangeValue{ get; set; }

		/// <summary>
		/// Indicates if the parameter can be promoted
		/// </summary>
		public bool CanPromote { get; set; }

		/// <summary>
		/// Indicates if the parameter is read only (can only be set by the system)
		/// </summary>
		public bool IsReadOnly { get; set; }

		/// <summary>
		/// Determines if the parameter is builtin or not
		/// </summary>
		public bool IsBuiltin { get; set; }

		/// <summary>
		/// Determines if the parameter has a formula attached to it
		/// </summary>
		public bool HasFormula { get; set; }


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="param">The parameter object to wrap</param>
		public ParameterData(Parameter param)
		{
			// Only this constructor sets ParameterObj. IsInstance, IsBuiltin and HasFormula stay
			// false, and FamilyParameterObj stays null, which GetGuid reads.
			this.ParameterObj = param;
			this.ParameterName = param.Definition.Name;
			this.ParameterGroup = param.Definition.ParameterGroup.ToString();
            // False only when IsValueReadOnly() and IsReadOnly are both true.
            this.CanChangeValue = !param.IsValueReadOnly() || !param.IsReadOnly;
			this.IsReadOnly = param.IsReadOnly; 
			this.IsShared = param.IsShared;
			this.CanPromote = !this.IsShared;
            this.ParameterTypeObj = param.Definition.ParameterType;
            this.ParameterGroupObj = param.Definition.ParameterGroup;
            
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="param">The parameter object to wrap</param>
		public ParameterData(FamilyParameter param)
		{
			this.FamilyParameterObj = param;
			this.ParameterName = param.Definition.Name;
			// Uses the display label, while the Parameter constructor stores the enum name, so
			// ParameterGroup text differs by source.
			this.ParameterGroup = LabelUtils.GetLabelFor(param.Definition.ParameterGroup);
			// False only when no formula can be assigned, the value and the parameter are
			// read-only, and it is reporting, all at once.
			this.CanChangeValue = param.CanAssignFormula || !param.IsValueReadOnly() || 
                                    !param.IsReadOnly || !param.IsReporting;
			// GetFamilyParameterShared reads FamilyParameterObj, so the assignment above must come
			// first.
			this.IsShared =  this.GetFamilyParameterShared (param);
			this.IsReadOnly = param.IsReadOnly;
            // Ids below -1 count as built-in; -1 itself does not.
            this.IsBuiltin = param.Id.IntegerValue < -1;
			this.CanPromote = !this.IsShared;
			this.IsInstance = param.IsInstance;
            this.ParameterTypeObj = param.Definition.ParameterType;
            this.ParameterGroupObj = param.Definition.ParameterGroup;

		    // HasFormula stays false when Formula is null or empty.
		    if (param.Formula != null)
		    {
		        this.HasFormula = !param.Formula.ToString().IsEmpty();
            }
        }

		/// <summary>
		/// Determines if the specified family parameter is shared or not
		/// </summary>
		/// <param name="fp">The family parameter</param>
		/// <returns>True if is shared, false otherwise</returns>
		private bool GetFamilyParameterShared(FamilyParameter fp)
		{
			// Starts from the public IsShared. It is overridden by the Parameter held in the
			// non-public field m_Parameter, when reflection finds that field and it holds a
			// Parameter. Note this reads FamilyParameterObj, not fp.
			bool shared = false;

			shared = fp.IsShared;
			var fieldInfo = this.FamilyParameterObj.GetType().GetField("m_Parameter", 
                                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

		    if (null != fieldInfo)
		    {
		        Parameter p = fieldInfo.GetValue(this.FamilyParameterObj) as Parameter;
		        if (p != null)
		        {
		            shared = p.IsShared;
		        }
		    }

			return shared;
		}

		/// <summary>
		/// Retrieves the GUID of the parameter
		/// </summary>
		/// <returns>The GUID of the parameter if parameter is shared, empty string otherwise</returns>
		internal string GetGuid()
		{
			// Non-shared parameters give an empty string.
			string guid = string.Empty;
			if (this.IsShared)
			{
				guid = this.FamilyParameterObj != null
					? this.FamilyParameterObj.GUID.ToString()
					: this.ParameterObj.GUID.ToString();
			}
			return guid;
		}
        
        /// <summary>
        /// With includeReadOnly true every family parameter is kept; with false only those whose
        /// CanChangeValue is true.
        /// </summary>
        public static List<ParameterData> GetListOfParameters(Document doc, bool includeReadOnly = false)
        {
            var parameterList = new List<ParameterData>();
            
            foreach (FamilyParameter fp in doc.FamilyManager.Parameters)
            {
                var param = new ParameterData(fp);

                if (includeReadOnly || param.CanChangeValue != includeReadOnly)
                    parameterList.Add(param);
            }

            return parameterList;
        }
	}
}
