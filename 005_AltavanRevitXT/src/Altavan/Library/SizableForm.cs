using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;
using Altavan.RevitXT;

namespace Altavan.Library
{
    /// <summary>
    /// Remembers where each form (by Name) was and how large it was, in the FormLayoutSettings setting.
    /// </summary>
    public class SizableForm
    {
        static SizableForm _instance;
        readonly Dictionary<string, Rectangle> _layouts;

        SizableForm()
        {
            var json = ResourceMgr.FormLayoutSettings;
            Dictionary<string, Rectangle> layouts = null;
            if (!string.IsNullOrEmpty(json))
            {
                try { layouts = JsonConvert.DeserializeObject<Dictionary<string, Rectangle>>(json); }
                catch (JsonException ex) { TalnenixLog.LogWarn("Form layout not read: " + ex.Message); }
            }
            _layouts = layouts ?? new Dictionary<string, Rectangle>();
        }

        public static SizableForm Instance => _instance ?? (_instance = new SizableForm());

        /// <summary>
        /// Puts the form where it was last, when that place is still on a screen.
        /// </summary>
        public void PlaceForm(Form form)
        {
            Rectangle r;
            if (!_layouts.TryGetValue(form.Name, out r)) return;
            foreach (var screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.IntersectsWith(r))
                {
                    form.StartPosition = FormStartPosition.Manual;
                    form.Bounds = r;
                    return;
                }
            }
        }

        public void AddForm(Form form)
        {
            if (form.WindowState == FormWindowState.Normal)
                _layouts[form.Name] = form.Bounds;
        }

        public void SaveSettings()
        {
            ResourceMgr.FormLayoutSettings = JsonConvert.SerializeObject(_layouts);
            ResourceMgr.SaveProperties();
        }
    }
}
