using System;
using System.ComponentModel;
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library.Data
{
	/// <summary>
    /// Represents a shared parameter with all it's desired properties
	/// </summary>
	public class SharedParameterData
	{
    	/// <summary>
    	/// Property names as strings for binding; keep them in step with the property names.
    	/// </summary>
    	public const string PARAMETER_NAME_PROPERTY = "ParameterName";
		
		public const string GROUP_NAME_PROPERTY = "GroupName";
		
		public const string PARAMETER_GROUP_PROPERTY = "ParameterGroup";

	    public const string PARAMETER_TYPE_PROPERTY = "ParameterType";

        public const string VISIBLE_PROPERTY = "Visible";

        [Browsable(false)]
        public Definition DefinitionObj { get; set; }
		
		/// <summary>
		/// Parameter Name
		/// </summary>
		public string ParameterName { get; set; }
		
		/// <summary>
		/// Shared Parameter Group Name
		/// </summary>
		public string GroupName { get; set; }

		/// <summary>
		/// Name of the Shared Parameter group for the purpose of Revit Classification.
		/// This is the field that will be shown when using reporting and should be set
		/// with a proper Revit Built-In Parameter Group value.
		/// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public string ParameterGroup { get; set; }
		
		/// <summary>
		/// The Revit DataCategory of the parameter. Revit uses this to 
		/// restrict a parameter to a set of Categories and also to identify
		/// and access the parameter. This should be the same for the GUID for all shared parameters.
		/// </summary>
        [Browsable(false)]
        public int DataCategory { get; set; }

        public string ParameterType { get; set; }

	    [Browsable(false)] 
        public Guid Guid { get; set; }
        
	    public bool Visible { get; set; }
        

        /// <summary>
        /// GroupName, Guid and Visible are filled only for an ExternalDefinition. Otherwise they
        /// stay null, Guid.Empty and false. DataCategory is never set here and stays 0.
        /// </summary>
        public SharedParameterData(Definition definition)
		{
            this.DefinitionObj = definition;
            ParameterName = DefinitionObj.Name;
            ParameterGroup = DefinitionObj.ParameterGroup.ToString();
            ParameterType = DefinitionObj.ParameterType.ToString();

	        var extDef = this.DefinitionObj as ExternalDefinition;
	        if (extDef != null)
	        {
                GroupName = extDef.OwnerGroup.Name;
                Guid = extDef.GUID;
	            Visible = extDef.Visible;
	        }
        }
	}
}
