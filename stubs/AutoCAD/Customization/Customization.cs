// Stand-in for AutoCAD's menu customization (Autodesk.AutoCAD.Customization), not the real
// AutoCAD: a customization file here is JSON: {"popMenus":[{"name":..,"items":[{"macroId":..,"name":..}]}],
// "macroGroups":[{"name":..,"macros":[{"id":..,"name":..,"command":..,"help":..}]}]}.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Autodesk.AutoCAD.Customization
{
    public class CustomizationSection
    {
        private readonly string m_fileName;

        /// <summary>Reads the file when it exists; otherwise starts empty.</summary>
        public CustomizationSection(string fileName)
        {
            m_fileName = fileName;
            MenuGroup = new MenuGroup(this);
            if (!File.Exists(fileName)) return;
            JObject j = JObject.Parse(File.ReadAllText(fileName));
            foreach (JObject g in (j["macroGroups"] as JArray ?? new JArray()))
            {
                var mg = new MacroGroup((string)g["name"], MenuGroup);
                foreach (JObject m in (g["macros"] as JArray ?? new JArray()))
                {
                    var mm = new MenuMacro(mg, (string)m["name"], (string)m["command"], (string)m["id"]);
                    mm.macro.HelpString = (string)m["help"] ?? "";
                }
            }
            foreach (JObject p in (j["popMenus"] as JArray ?? new JArray()))
            {
                var pm = new PopMenu((string)p["name"], MenuGroup.PopMenus);
                foreach (JObject i in (p["items"] as JArray ?? new JArray()))
                    pm.PopMenuItems.Add(new PopMenuItem(getMenuMacro((string)i["macroId"]), (string)i["name"], pm, pm.PopMenuItems.Count));
            }
            IsModified = false;
        }

        public MenuGroup MenuGroup { get; }
        public bool IsModified { get; internal set; }

        public MenuMacro getMenuMacro(string macroId)
        {
            return MenuGroup.MacroGroups.SelectMany(g => g.MenuMacros).FirstOrDefault(m => m.ElementID == macroId);
        }

        public bool Save()
        {
            var j = new JObject
            {
                ["macroGroups"] = new JArray(MenuGroup.MacroGroups.Select(g => new JObject { ["name"] = g.Name,
                    ["macros"] = new JArray(g.MenuMacros.Select(m => new JObject { ["id"] = m.ElementID, ["name"] = m.macro.Name, ["command"] = m.macro.Command, ["help"] = m.macro.HelpString })) })),
                ["popMenus"] = new JArray(MenuGroup.PopMenus.Cast<PopMenu>().Select(p => new JObject { ["name"] = p.Name,
                    ["items"] = new JArray(p.PopMenuItems.OfType<PopMenuItem>().Select(i => new JObject { ["macroId"] = i.MacroID, ["name"] = i.Name })) }))
            };
            File.WriteAllText(m_fileName, j.ToString());
            IsModified = false;
            return true;
        }
    }

    public class MenuGroup
    {
        internal MenuGroup(CustomizationSection section) { Section = section; PopMenus = new PopMenuCollection(this); }
        internal CustomizationSection Section { get; }
        internal List<MacroGroup> MacroGroups { get; } = new List<MacroGroup>();
        public PopMenuCollection PopMenus { get; }
        public MacroGroup FindMacroGroup(string name) { return MacroGroups.FirstOrDefault(g => g.Name == name); }
    }

    public class MacroGroup
    {
        public MacroGroup(string name, MenuGroup owner)
        {
            Name = name; Owner = owner;
            owner.MacroGroups.Add(this);
            owner.Section.IsModified = true;
        }
        public string Name { get; }
        internal MenuGroup Owner { get; }
        internal List<MenuMacro> MenuMacros { get; } = new List<MenuMacro>();
    }

    public class Macro
    {
        private readonly MenuMacro m_owner;
        private string m_command = "", m_name = "", m_help = "";
        internal Macro(MenuMacro owner) { m_owner = owner; }
        public string Command { get { return m_command; } set { m_command = value; m_owner.Touch(); } }
        public string Name { get { return m_name; } set { m_name = value; m_owner.Touch(); } }
        public string HelpString { get { return m_help; } set { m_help = value; m_owner.Touch(); } }
    }

    public class MenuMacro
    {
        private readonly MacroGroup m_group;

        public MenuMacro(MacroGroup group, string name, string command, string tag)
        {
            m_group = group;
            ElementID = tag;
            macro = new Macro(this) { Name = name, Command = command };
            group.MenuMacros.Add(this);
            Touch();
        }

        public string ElementID { get; }
        public Macro macro { get; }
        internal void Touch() { m_group.Owner.Section.IsModified = true; }
    }

    public abstract class PopMenuItemBase { }

    public class PopMenuItem : PopMenuItemBase
    {
        public PopMenuItem(MenuMacro macro, string name, PopMenu owner, int index)
        {
            MacroID = macro == null ? null : macro.ElementID;
            Name = name;
        }
        public string MacroID { get; }
        public string Name { get; }
    }

    public class PopMenuItemCollection : IEnumerable
    {
        private readonly PopMenu m_owner;
        private readonly List<PopMenuItemBase> m_items = new List<PopMenuItemBase>();
        internal PopMenuItemCollection(PopMenu owner) { m_owner = owner; }
        public int Count { get { return m_items.Count; } }
        public int Add(PopMenuItemBase item) { m_items.Add(item); m_owner.Touch(); return m_items.Count - 1; }
        public IEnumerator GetEnumerator() { return m_items.ToList().GetEnumerator(); }
    }

    public class PopMenu
    {
        private readonly PopMenuCollection m_owner;
        internal PopMenu(string name, PopMenuCollection owner)
        {
            Name = name; m_owner = owner;
            PopMenuItems = new PopMenuItemCollection(this);
            owner.Items.Add(this);
        }
        public string Name { get; }
        public PopMenuItemCollection PopMenuItems { get; }
        internal void Touch() { m_owner.Group.Section.IsModified = true; }
    }

    public class PopMenuCollection : IEnumerable
    {
        internal PopMenuCollection(MenuGroup group) { Group = group; }
        internal MenuGroup Group { get; }
        internal List<PopMenu> Items { get; } = new List<PopMenu>();
        public PopMenu FindPopWithName(string name) { return Items.FirstOrDefault(p => p.Name == name); }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }
}
