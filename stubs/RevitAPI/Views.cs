// A stand-in of the host program's API (not the host): views, 3D views with their section box
// and orientation, view family types and schedules, as the model gives them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewType
    {
        FloorPlan,
        CeilingPlan,
        Section,
        ThreeD,
        Schedule
    }

    public enum ViewFamily
    {
        FloorPlan,
        CeilingPlan,
        Section,
        ThreeDimensional,
        Schedule
    }

    public enum SectionType
    {
        Header,
        Body
    }

    public class View : Element
    {
        internal View(Document document, int id, ViewType viewType) : base(document, id) { ViewType = viewType; }

        public ViewType ViewType { get; }
        public bool IsTemplate { get; internal set; }

        /// <summary>The elements the model says the view shows; null means every model element.</summary>
        internal List<ElementId> Shows;

        internal virtual IEnumerable<Element> Shown()
        {
            if (Shows != null)
            {
                return Shows.Select(Document.GetElement).Where(e => e != null);
            }
            return Document.Elements.Values.Where(e => !(e is ElementType) && e.Category?.CategoryType == CategoryType.Model);
        }
    }

    public class ViewFamilyType : ElementType
    {
        internal ViewFamilyType(Document document, int id) : base(document, id) { }

        public ViewFamily ViewFamily { get; internal set; }
    }

    public class ViewOrientation3D
    {
        public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection)
        {
            EyePosition = eyePosition;
            UpDirection = upDirection;
            ForwardDirection = forwardDirection;
        }

        public XYZ EyePosition { get; }
        public XYZ UpDirection { get; }
        public XYZ ForwardDirection { get; }
    }

    public class View3D : View
    {
        internal View3D(Document document, int id) : base(document, id, ViewType.ThreeD)
        {
            // Until the model or the add-in sets them: a box around the model elements, seen from
            // above the south-east corner.
            List<BoundingBoxXYZ> boxes = Document.Elements.Values.Where(e => e.Category?.CategoryType == CategoryType.Model).Select(e => e.get_BoundingBox(null)).Where(b => b != null).ToList();
            SectionBox = new BoundingBoxXYZ
            {
                Min = boxes.Count == 0 ? new XYZ(-1, -1, -1) : new XYZ(boxes.Min(b => b.Min.X), boxes.Min(b => b.Min.Y), boxes.Min(b => b.Min.Z)),
                Max = boxes.Count == 0 ? new XYZ(1, 1, 1) : new XYZ(boxes.Max(b => b.Max.X), boxes.Max(b => b.Max.Y), boxes.Max(b => b.Max.Z))
            };
            XYZ forward = new XYZ(-1, 1, -1).Normalize();
            Orientation = new ViewOrientation3D((SectionBox.Min + SectionBox.Max) / 2 - forward * 100, new XYZ(-1, 1, 2).Normalize(), forward);
        }

        internal BoundingBoxXYZ SectionBox;
        internal ViewOrientation3D Orientation;

        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
        {
            if ((document.GetElement(viewFamilyTypeId) as ViewFamilyType)?.ViewFamily != ViewFamily.ThreeDimensional)
            {
                throw new ArgumentException("viewFamilyTypeId is not a 3D view family type.");
            }
            View3D view = new View3D(document, document.NextId)
            {
                TypeId = viewFamilyTypeId,
                Name = "3D View " + (document.Elements.Values.OfType<View3D>().Count() + 1)
            };
            document.AddNew(view);
            return view;
        }

        public BoundingBoxXYZ GetSectionBox() => SectionBox.Copy();

        public void SetSectionBox(BoundingBoxXYZ boundingBox)
        {
            if (boundingBox.Min.X >= boundingBox.Max.X || boundingBox.Min.Y >= boundingBox.Max.Y || boundingBox.Min.Z >= boundingBox.Max.Z)
            {
                throw new ArgumentException("The box's Min must be below its Max on every axis.");
            }
            BoundingBoxXYZ old = SectionBox;
            Document.Change(() => SectionBox = old);
            SectionBox = boundingBox.Copy();
        }

        public ViewOrientation3D GetOrientation() => Orientation;

        public void SetOrientation(ViewOrientation3D newViewOrientation3D)
        {
            ViewOrientation3D old = Orientation;
            Document.Change(() => Orientation = old);
            Orientation = newViewOrientation3D;
        }
    }

    /// <summary>
    /// Columns, each a heading and a parameter id, and rows, each an element. The body section has
    /// the heading row 0, then one row per element.
    /// </summary>
    public class ViewSchedule : View
    {
        internal ViewSchedule(Document document, int id) : base(document, id, ViewType.Schedule) { }

        internal readonly List<string> Headings = new List<string>();
        internal readonly List<ElementId> Fields = new List<ElementId>();
        internal readonly List<ElementId> Rows = new List<ElementId>();

        public TableData GetTableData() => new TableData(this);

        /// <summary>
        /// The Header section's row 0 holds the title (the schedule's name, in its first cell); the
        /// body's row 0 holds the column headings. Other cells are not shown here.
        /// </summary>
        public string GetCellText(SectionType sectionType, int row, int column) => row != 0 ? "" : sectionType == SectionType.Header ? (column == 0 ? Name : "")
            : column >= 0 && column < Headings.Count ? Headings[column] : "";

        internal override IEnumerable<Element> Shown() => Rows.Select(Document.GetElement).Where(e => e != null);
    }

    public class TableData
    {
        private readonly ViewSchedule schedule;
        internal TableData(ViewSchedule schedule) { this.schedule = schedule; }

        public TableSectionData GetSectionData(SectionType sectionType) => new TableSectionData(schedule, sectionType);
    }

    public class TableSectionData
    {
        private readonly ViewSchedule schedule;
        private readonly SectionType section;

        internal TableSectionData(ViewSchedule schedule, SectionType section)
        {
            this.schedule = schedule;
            this.section = section;
        }

        public int NumberOfColumns => schedule.Fields.Count;
        public int NumberOfRows => section == SectionType.Body ? 1 + schedule.Rows.Count : 1;

        /// <summary>
        /// The column's parameter id for a body row; -1 outside the body. A row or column past the
        /// section's throws, as in the host.
        /// </summary>
        public ElementId GetCellParamId(int row, int column)
        {
            if (row < 0 || row >= NumberOfRows || column < 0 || column >= NumberOfColumns)
            {
                throw new ArgumentException("The given row number nRow is invalid. -or- The given column number nCol is invalid.");
            }
            return section == SectionType.Body ? schedule.Fields[column] : ElementId.InvalidElementId;
        }
    }
}
