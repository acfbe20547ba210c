/*
 * Holds the rebar visibility UI settings that are stored as JSON, with only Name and Version
 * serialized. LoadJson turns stored text into a model or a fresh default, and GetJson turns a
 * model back into text.
 */
namespace Altavan.RevitXT.Structure.Models
{
	using System;
	using System.Reflection;

	using Altavan.Library.Extensions;
	using Altavan.RevitXT.Properties;

	using Newtonsoft.Json;

	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	[JsonObject(MemberSerialization.OptIn)]
	internal class UiRebarVisibilityModel
	{
		/// <summary>
		/// Current settings format, stamped on each new model and by Upgrade.
		/// </summary>
		private const int VERSION_NUMBER = 1;

		[JsonProperty]
		public string Name { get; set; }

		[JsonProperty]
		internal int Version { get; set; }

		public UiRebarVisibilityModel()
		{
			this.Version = VERSION_NUMBER;
		}

		public void Upgrade()
		{
			var v = this.Version;

			switch (v)
			{
				// With no other case, Upgrade sets any stored version to the current one.
				default:

					// Keep this at the end
					this.Version = VERSION_NUMBER;
					break;
			}
		}

		public static UiRebarVisibilityModel LoadJson(string settingsJson)
		{
			if (settingsJson.IsNotEmpty())
			{
				// Upgrade is not called here, so a loaded model keeps its stored Version.
				var model = JsonConvert.DeserializeObject<UiRebarVisibilityModel>(settingsJson);
				return model;
			}

			return new UiRebarVisibilityModel();
		}

		public string GetJson()
		{
			var settingsJson = JsonConvert.SerializeObject(this);

			if (settingsJson.IsNotEmpty())
			{
				return settingsJson;
			}
			else
			{
				return string.Empty;
			}
		}
	}
}
