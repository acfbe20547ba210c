using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Altavan.Library
{
    /// <summary>
    /// The log of what a command did: a row per entry (level, file, message), in groups by level and/or by
    /// file. One window at a time.
    /// </summary>
    public class LogForm : Form
    {
        static LogForm _instance;
        readonly ListView _list;

        public static LogForm Instance => _instance == null || _instance.IsDisposed ? (_instance = new LogForm()) : _instance;

        public bool GroupByType { get; set; }
        public bool GroupByFile { get; set; }

        LogForm()
        {
            Text = Locale._T("Log");
            ClientSize = new System.Drawing.Size(640, 360);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            _list.Columns.Add(Locale._T("Level"), 90);
            _list.Columns.Add(Locale._T("File"), 160);
            _list.Columns.Add(Locale._T("Message"), 370);
            Controls.Add(_list);
        }

        /// <summary>
        /// Shows the entries, each in the group of its level and/or file as chosen.
        /// </summary>
        public void SetLogs(List<LogModel> logs)
        {
            _list.BeginUpdate();
            _list.Items.Clear();
            _list.Groups.Clear();
            _list.ShowGroups = GroupByType || GroupByFile;
            foreach (var log in logs.ToList())
            {
                var item = new ListViewItem(new[] { log.Level.ToString(), log.FileName ?? string.Empty, log.Message });
                if (_list.ShowGroups)
                {
                    var key = string.Join(" - ", new[] { GroupByType ? log.Level.ToString() : null, GroupByFile ? log.FileName : null }.Where(k => !string.IsNullOrEmpty(k)));
                    item.Group = _list.Groups[key] ?? _list.Groups.Add(key, key);
                }
                _list.Items.Add(item);
            }
            _list.EndUpdate();
        }
    }
}
