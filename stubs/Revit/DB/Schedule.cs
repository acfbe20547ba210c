// Stand-in for the Revit API (Autodesk.Revit.DB): schedules. A schedule lists the elements (not types) of its
// category, one body row each after a heading row and a blank row, with a column per field; a field shows a
// parameter of the element, else of its type. The header section is one row holding the schedule's name.
// A model file gives a schedule its category and fields through the parameters "ScheduleCategory"
// ("OST_Doors") and "ScheduleFields" (parameter names, comma-separated), and its filters through "ScheduleFilters"
// ("field=value", ';' between them: the rows are the elements showing those values). Cells set as text keep their own text.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum SectionType { Header, Body }
    public enum CellType { Text, ParameterText, CombinedParameter }

    public class ScheduleFieldId
    {
        internal readonly int Index;
        internal ScheduleFieldId(int index) { Index = index; }
        public override bool Equals(object obj) => obj is ScheduleFieldId f && f.Index == Index;
        public override int GetHashCode() => Index;
    }

    public class SchedulableField
    {
        internal readonly ElementId ParameterId;
        readonly string _name;
        internal SchedulableField(ElementId parameterId, string name) { ParameterId = parameterId; _name = name; }
        public string GetName(Document doc) => _name;
    }

    public class ScheduleField
    {
        internal ScheduleField(ScheduleFieldId id, ElementId parameterId, string heading) { FieldId = id; ParameterId = parameterId; ColumnHeading = heading; _name = heading; }
        internal readonly ElementId ParameterId;
        readonly string _name;
        internal ScheduleDefinition Owner;
        /// <summary>The name of the field's parameter.</summary>
        public string GetName() => _name;
        public ScheduleDefinition Definition => Owner;
        public ScheduleFieldId FieldId { get; }
        public string ColumnHeading { get; set; }
    }

    public class ScheduleDefinition
    {
        readonly ViewSchedule _schedule;
        readonly List<ScheduleField> _fields = new List<ScheduleField>();
        List<ScheduleFieldId> _order;
        internal ScheduleDefinition(ViewSchedule schedule) { _schedule = schedule; }

        public ElementId CategoryId
        {
            get
            {
                BuiltInCategory bic;
                return Enum.TryParse(_schedule.LookupParameter("ScheduleCategory")?.AsString() ?? "", out bic) ? new ElementId(bic) : ElementId.InvalidElementId;
            }
        }
        public bool IsItemized { get; set; } = true;
        public bool IsMaterialTakeoff => false;
        public bool IsKeySchedule => false;

        /// <summary>The fields in their order of display; first those the model file names.</summary>
        internal List<ScheduleField> Fields => Order.Select(id => _fields.First(f => f.FieldId.Equals(id))).ToList();

        List<ScheduleFieldId> Order
        {
            get
            {
                if (_order != null) return _order;
                _order = new List<ScheduleFieldId>();
                foreach (var name in (_schedule.LookupParameter("ScheduleFields")?.AsString() ?? "").Split(',').Select(n => n.Trim()))
                {
                    var sf = GetSchedulableFields().FirstOrDefault(f => f.GetName(null) == name);
                    if (sf != null) Add(sf);
                }
                return _order;
            }
        }

        ScheduleField Add(SchedulableField field)
        {
            var f = new ScheduleField(new ScheduleFieldId(_fields.Count), field.ParameterId, field.GetName(null)) { Owner = this };
            _fields.Add(f);
            Order.Add(f.FieldId);
            return f;
        }

        /// <summary>A field for each parameter the scheduled elements or their types have.</summary>
        public IList<SchedulableField> GetSchedulableFields()
        {
            var doc = _schedule.Document;
            return _schedule.Contents().SelectMany(e => e._params.Concat(doc.GetElement(e.GetTypeId())?._params ?? new List<Parameter>()))
                .GroupBy(p => p.Definition.Name).Select(g => new SchedulableField(g.First().Id, g.Key)).ToList();
        }

        public ScheduleField AddField(SchedulableField field)
        {
            _schedule.Document.CheckModifiable();
            var f = Add(field);
            _schedule.Document.AddUndo(() => { _fields.Remove(f); _order.Remove(f.FieldId); });
            return f;
        }

        public IList<ScheduleFieldId> GetFieldOrder() => Order.ToList();
        public void SetFieldOrder(IList<ScheduleFieldId> order)
        {
            _schedule.Document.CheckModifiable();
            var old = Order;
            _schedule.Document.AddUndo(() => _order = old);
            _order = order.ToList();
        }
        public ScheduleField GetField(int index) => Fields[index];
        public ScheduleField GetField(ScheduleFieldId fieldId) => Fields.First(f => f.FieldId.Equals(fieldId));

        /// <summary>The filters of the schedule's "ScheduleFilters" parameter ("field=value", ';' between filters).</summary>
        public IList<ScheduleFilter> GetFilters() => (_schedule.LookupParameter("ScheduleFilters")?.AsString() ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(f => f.Split(new[] { '=' }, 2)).Select(f => new { Field = Fields.FirstOrDefault(x => x.GetName() == f[0].Trim()), Value = f.Length > 1 ? f[1].Trim() : "" })
            .Where(f => f.Field != null).Select(f => new ScheduleFilter(f.Field.FieldId, f.Value)).ToList();
        public ScheduleFilter GetFilter(int index) => GetFilters()[index];
        public void SetFilter(int index, ScheduleFilter filter)
        {
            var filters = GetFilters();
            filters[index] = filter;
            if (_schedule.LookupParameter("ScheduleFilters") == null) _schedule.AddParameter("ScheduleFilters", "");
            _schedule.LookupParameter("ScheduleFilters").Set(string.Join(";", filters.Select(f => GetField(f.FieldId).GetName() + "=" + f.Value)));
        }
    }

    /// <summary>A filter of a schedule: it lists the elements that show the value in the field.</summary>
    public class ScheduleFilter
    {
        internal ScheduleFilter(ScheduleFieldId fieldId, string value) { FieldId = fieldId; Value = value; }
        public ScheduleFieldId FieldId { get; }
        internal string Value { get; private set; }
        public void SetFilterValue(string value) { Value = value; }
        internal bool Passes(Element e, ScheduleField field)
        {
            var p = e._params.FirstOrDefault(x => x.Id == field.ParameterId) ?? e.Document.GetElement(e.GetTypeId())?._params.FirstOrDefault(x => x.Id == field.ParameterId);
            return (p?.AsValueString() ?? "") == Value;
        }
    }

    public class TableData
    {
        readonly ViewSchedule _schedule;
        internal TableData(ViewSchedule schedule) { _schedule = schedule; }
        public TableSectionData GetSectionData(SectionType sectionType) => new TableSectionData(_schedule, sectionType);
    }

    public class TableSectionData
    {
        readonly ViewSchedule _schedule;
        readonly SectionType _section;
        internal TableSectionData(ViewSchedule schedule, SectionType section) { _schedule = schedule; _section = section; }

        List<Element> Rows => _schedule.Contents().Where(e => _schedule.Definition.GetFilters().All(f => f.Passes(e, _schedule.Definition.GetField(f.FieldId)))).ToList();
        public int NumberOfRows => _section == SectionType.Header ? 1 : Rows.Count + 2;
        public int NumberOfColumns => Math.Max(1, _schedule.Definition.Fields.Count);

        Element RowElement(int row) => _section == SectionType.Body && row >= 2 && row - 2 < Rows.Count ? Rows[row - 2] : null;

        public ElementId GetCellParamId(int row, int column) =>
            RowElement(row) != null && column < _schedule.Definition.Fields.Count ? _schedule.Definition.Fields[column].ParameterId : ElementId.InvalidElementId;
        public ElementId GetCellCategoryId(int row, int column) => _schedule.Definition.CategoryId;

        public CellType GetCellType(int row, int column) =>
            _schedule.TextCells.ContainsKey(Tuple.Create(_section, row, column)) || RowElement(row) == null ? CellType.Text : CellType.ParameterText;
        public void SetCellType(int row, int column, CellType type)
        {
            if (type == CellType.Text) SetCellText(row, column, GetCellText(row, column));
        }

        public string GetCellText(int row, int column)
        {
            string text;
            if (_schedule.TextCells.TryGetValue(Tuple.Create(_section, row, column), out text)) return text;
            if (_section == SectionType.Header) return column == 0 ? _schedule.Name : "";
            var fields = _schedule.Definition.Fields;
            if (column >= fields.Count) return "";
            if (row == 0) return fields[column].ColumnHeading;
            var e = RowElement(row);
            if (e == null) return "";
            var p = e._params.FirstOrDefault(x => x.Id == fields[column].ParameterId)
                ?? _schedule.Document.GetElement(e.GetTypeId())?._params.FirstOrDefault(x => x.Id == fields[column].ParameterId);
            return p?.AsValueString() ?? "";
        }

        /// <summary>The heading row names the fields; other cells keep the text given.</summary>
        public void SetCellText(int row, int column, string text)
        {
            _schedule.Document.CheckModifiable();
            if (_section == SectionType.Body && row == 0 && column < _schedule.Definition.Fields.Count)
            {
                var field = _schedule.Definition.Fields[column];
                var old = field.ColumnHeading;
                _schedule.Document.AddUndo(() => field.ColumnHeading = old);
                field.ColumnHeading = text;
                return;
            }
            var key = Tuple.Create(_section, row, column);
            string was;
            var had = _schedule.TextCells.TryGetValue(key, out was);
            _schedule.Document.AddUndo(() => { if (had) _schedule.TextCells[key] = was; else _schedule.TextCells.Remove(key); });
            _schedule.TextCells[key] = text;
        }

        /// <summary>Rows can be added to key schedules only (the stand-in has none).</summary>
        public void InsertRow(int index)
        {
            throw new InvalidOperationException("Rows can be inserted in key schedules only.");
        }
    }
}
