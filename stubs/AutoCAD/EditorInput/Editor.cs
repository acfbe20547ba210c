// Stand-in for AutoCAD's Autodesk.AutoCAD.EditorInput (not the real AutoCAD): the command line.
// Messages go to standard output; each prompt reads its answer from the next line of
// Editor.Input (standard input unless set): a point as "x,y[,z]", an entity as its id (handle),
// a keyword by name, an empty line for Enter, "*Cancel*" or the end of input to cancel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { None = 5000, OK = 5100, Keyword = -5005, Cancel = -5002, Error = -5001 }

    [Flags]
    public enum UserInputControls
    {
        Accept3dCoordinates = 0x80, NullResponseAccepted = 0x1, NoNegativeResponseAccepted = 0x4, NoZeroResponseAccepted = 0x2
    }

    public enum SamplerStatus { OK = 0, NoChange = 1, Cancel = 2 }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult) { Status = status; StringResult = stringResult; }
        public PromptStatus Status { get; }
        public string StringResult { get; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, string s, Point3d value) : base(status, s) { Value = value; }
        public Point3d Value { get; }
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, ObjectId id) : base(status, null) { ObjectId = id; }
        public ObjectId ObjectId { get; }
    }

    public class SelectedObject
    {
        internal SelectedObject(ObjectId id) { ObjectId = id; }
        public ObjectId ObjectId { get; }
    }

    public class SelectionSet : IEnumerable
    {
        private readonly List<SelectedObject> m_items;
        internal SelectionSet(IEnumerable<ObjectId> ids) { m_items = ids.Select(i => new SelectedObject(i)).ToList(); }
        public int Count { get { return m_items.Count; } }
        public SelectedObject this[int index] { get { return m_items[index]; } }
        public ObjectId[] GetObjectIds() { return m_items.Select(i => i.ObjectId).ToArray(); }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class PromptSelectionResult : PromptResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) : base(status, null) { Value = value; }
        public SelectionSet Value { get; }
    }

    public class PromptStringOptions
    {
        public PromptStringOptions(string message) { Message = message; }
        public string Message { get; set; }
        /// <summary>Without spaces allowed, a space ends the answer as Enter does.</summary>
        public bool AllowSpaces { get; set; }
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; } = "";
    }

    public class Keyword
    {
        internal Keyword(string global, string local) { GlobalName = global; LocalName = local; }
        public string GlobalName { get; }
        public string LocalName { get; }
    }

    public class KeywordCollection : IEnumerable
    {
        private readonly List<Keyword> m_items = new List<Keyword>();
        public void Add(string globalName) { Add(globalName, globalName); }
        public void Add(string globalName, string localName) { m_items.Add(new Keyword(globalName, localName)); }

        /// <summary>The keyword whose global or local name the answer is, or starts, without case.</summary>
        internal Keyword Match(string answer)
        {
            return m_items.FirstOrDefault(k => string.Equals(k.GlobalName, answer, StringComparison.OrdinalIgnoreCase) || string.Equals(k.LocalName, answer, StringComparison.OrdinalIgnoreCase))
                ?? m_items.FirstOrDefault(k => k.GlobalName.StartsWith(answer, StringComparison.OrdinalIgnoreCase) || k.LocalName.StartsWith(answer, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class JigPromptPointOptions
    {
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public UserInputControls UserInputControls { get; set; }
        public string Message { get; set; } = "";
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
    }

    /// <summary>Answers a jig's prompts from the editor's input.</summary>
    public class JigPrompts
    {
        private readonly Editor m_editor;
        internal JigPrompts(Editor editor) { m_editor = editor; }
        internal PromptPointResult Last { get; private set; }

        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            return Last = m_editor.ReadPoint(options.Message, options.Keywords, (options.UserInputControls & UserInputControls.NullResponseAccepted) != 0);
        }
    }

    public abstract class Jig
    {
        protected abstract SamplerStatus Sampler(JigPrompts prompts);
        protected abstract bool Update();
        internal SamplerStatus RunSampler(JigPrompts p) { return Sampler(p); }
        internal bool RunUpdate() { return Update(); }
    }

    /// <summary>A jig that drags one entity; Update changes it after each accepted sample.</summary>
    public abstract class EntityJig : Jig
    {
        protected EntityJig(Entity entity) { Entity = entity; }
        protected Entity Entity { get; }
    }

    /// <summary>A jig that draws what it drags itself (WorldDraw); the host runner shows no graphics.</summary>
    public abstract class DrawJig : Jig
    {
        protected abstract bool WorldDraw(GraphicsInterface.WorldDraw draw);
        protected override bool Update() { return true; }
    }

    public class Editor
    {
        private readonly Document m_document;
        private ObjectId[] m_implied = new ObjectId[0];

        internal Editor(Document document) { m_document = document; }

        /// <summary>Where prompts read their answers; standard input unless set.</summary>
        public static TextReader Input { get; set; } = Console.In;

        public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;

        public void WriteMessage(string message) { Console.Write(message); }
        public void WriteMessage(string message, params object[] parameter) { Console.Write(message, parameter); }

        /// <summary>Nothing to redraw here.</summary>
        public void Regen() { }

        /// <summary>No command is waiting for input between the host's commands.</summary>
        public bool IsQuiescent { get { return true; } }

        /// <summary>Temporary graphics; nothing is drawn here.</summary>
        public void DrawVector(Point3d from, Point3d to, int color, bool drawHighlighted) { }

        private ViewTableRecord m_view = new ViewTableRecord { Height = 10, Width = 10, CenterPoint = new Point2d(5, 5) };

        public ViewTableRecord GetCurrentView()
        {
            return new ViewTableRecord { CenterPoint = m_view.CenterPoint, Height = m_view.Height, Width = m_view.Width };
        }

        public void SetCurrentView(ViewTableRecord value)
        {
            m_view = new ViewTableRecord { CenterPoint = value.CenterPoint, Height = value.Height, Width = value.Width };
        }

        public PromptResult GetString(PromptStringOptions options)
        {
            string a = ReadAnswer(options.Message);
            if (a == null || a == "*Cancel*") return new PromptResult(PromptStatus.Cancel, null);
            if (!options.AllowSpaces && a.Contains(" ")) a = a.Substring(0, a.IndexOf(' '));
            return new PromptResult(PromptStatus.OK, a);
        }

        /// <summary>Reads the entities by their ids (handles), separated by spaces or commas.</summary>
        public PromptSelectionResult GetSelection()
        {
            string a = ReadAnswer("Select objects: ");
            if (a == null || a == "*Cancel*") return new PromptSelectionResult(PromptStatus.Cancel, null);
            var ids = new List<ObjectId>();
            foreach (string w in a.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long h;
                ObjectId id = long.TryParse(w, out h) ? m_document.Database.GetObjectId(false, new Handle(h), 0) : ObjectId.Null;
                if (id.IsValid && id.Target is Entity && !ids.Contains(id)) ids.Add(id);
            }
            return new PromptSelectionResult(ids.Count > 0 ? PromptStatus.OK : PromptStatus.Error, ids.Count > 0 ? new SelectionSet(ids) : null);
        }

        /// <summary>The visible model space entities whose extents meet the window (in X and Y).</summary>
        public PromptSelectionResult SelectCrossingWindow(Point3d pt1, Point3d pt2)
        {
            double x0 = Math.Min(pt1.X, pt2.X), x1 = Math.Max(pt1.X, pt2.X), y0 = Math.Min(pt1.Y, pt2.Y), y1 = Math.Max(pt1.Y, pt2.Y);
            var ms = (BlockTableRecord)((BlockTable)m_document.Database.BlockTableId.Target)[BlockTableRecord.ModelSpace].Target;
            var ids = new List<ObjectId>();
            foreach (Entity e in ms.Entities.Where(e => e.Visible))
            {
                var pts = e.ExtentPoints().ToList();
                if (pts.Count > 0 && pts.Min(p => p.X) <= x1 && pts.Max(p => p.X) >= x0 && pts.Min(p => p.Y) <= y1 && pts.Max(p => p.Y) >= y0)
                    ids.Add(e.ObjectId);
            }
            return new PromptSelectionResult(ids.Count > 0 ? PromptStatus.OK : PromptStatus.Error, ids.Count > 0 ? new SelectionSet(ids) : null);
        }

        /// <summary>The pickfirst selection; Error when it is empty.</summary>
        public PromptSelectionResult SelectImplied()
        {
            var ids = m_implied.Where(i => i.IsValid).ToList();
            return new PromptSelectionResult(ids.Count > 0 ? PromptStatus.OK : PromptStatus.Error, ids.Count > 0 ? new SelectionSet(ids) : null);
        }

        public void SetImpliedSelection(ObjectId[] selectedObjects) { m_implied = (ObjectId[])selectedObjects.Clone(); }

        private string ReadAnswer(string message)
        {
            Console.Write(message);
            string line = Input.ReadLine();
            Console.WriteLine(line ?? "");
            return line == null ? null : line.Trim();
        }

        /// <summary>Reads an entity by its id (handle) in this drawing.</summary>
        public PromptEntityResult GetEntity(string message)
        {
            string a = ReadAnswer(message);
            if (a == null || a == "*Cancel*") return new PromptEntityResult(PromptStatus.Cancel, ObjectId.Null);
            if (a.Length == 0) return new PromptEntityResult(PromptStatus.None, ObjectId.Null);
            long h;
            ObjectId id = long.TryParse(a, out h) ? m_document.Database.GetObjectId(false, new Handle(h), 0) : ObjectId.Null;
            if (!id.IsValid || !(id.Target is Entity))
            {
                Console.WriteLine("*Invalid selection*");
                return new PromptEntityResult(PromptStatus.Error, ObjectId.Null);
            }
            return new PromptEntityResult(PromptStatus.OK, id);
        }

        internal PromptPointResult ReadPoint(string message, KeywordCollection keywords, bool nullAccepted)
        {
            while (true)
            {
                string a = ReadAnswer(message);
                if (a == null || a == "*Cancel*") return new PromptPointResult(PromptStatus.Cancel, null, Point3d.Origin);
                if (a.Length == 0)
                {
                    if (nullAccepted) return new PromptPointResult(PromptStatus.None, "", Point3d.Origin);
                    continue;
                }
                string[] parts = a.Split(',');
                double[] v = new double[3];
                if (parts.Length >= 2 && parts.Length <= 3 && parts.Select((p, i) => double.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out v[i])).All(ok => ok))
                    return new PromptPointResult(PromptStatus.OK, null, new Point3d(v[0], v[1], v[2]).TransformBy(CurrentUserCoordinateSystem));
                Keyword k = keywords.Match(a);
                if (k != null) return new PromptPointResult(PromptStatus.Keyword, k.GlobalName, Point3d.Origin);
                Console.WriteLine("Point or option keyword required.");
            }
        }

        public PromptPointResult GetPoint(string message) { return ReadPoint(message, new KeywordCollection(), false); }

        /// <summary>One sample from the input; when the jig takes it, Update runs.</summary>
        public PromptResult Drag(Jig jig)
        {
            var prompts = new JigPrompts(this);
            SamplerStatus s = jig.RunSampler(prompts);
            PromptPointResult r = prompts.Last;
            if (s == SamplerStatus.Cancel) return new PromptResult(r != null && r.Status == PromptStatus.None ? PromptStatus.None : PromptStatus.Cancel, null);
            if (s == SamplerStatus.OK) jig.RunUpdate();
            return new PromptResult(r == null ? PromptStatus.OK : r.Status, r == null ? null : r.StringResult);
        }

        /// <summary>
        /// Runs a built-in command with its answers. Known here: UNDO with Mark, Back, BEgin, End
        /// (the changes since the last mark are undone by Back; BEgin and End group nothing here).
        /// </summary>
        public void Command(params object[] parameter)
        {
            var words = parameter.Select(p => Convert.ToString(p, CultureInfo.InvariantCulture).TrimStart('_', '.').ToUpperInvariant()).ToList();
            if (words.Count == 0) return;
            if (words[0] != "UNDO") throw new InvalidOperationException("eInvalidInput: unknown command " + words[0]);
            Database db = m_document.Database;
            string option = words.Count > 1 ? words[1] : "";
            if (option == "M" || option == "MARK") db.Undo.Mark();
            else if (option == "B" || option == "BACK") db.Undo.Back();
            else if (option != "BE" && option != "BEGIN" && option != "E" && option != "END") throw new InvalidOperationException("eInvalidInput: UNDO " + option);
        }
    }
}
