// A stand-in of the host program's API (not the host): elements, types, categories and
// parameters, read from and written to the model the runner built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public ElementId(int id) { IntegerValue = id; }

        public int IntegerValue { get; }

        public static ElementId InvalidElementId => new ElementId(-1);

        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.IntegerValue == b.IntegerValue);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
        public override bool Equals(object obj) => obj is ElementId other && other.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>The add-in receives this in Execute; nothing reads it.</summary>
    public class ElementSet { }

    public class Element
    {
        private string name;

        internal Element(Document document, int id)
        {
            Document = document;
            Id = new ElementId(id);
        }

        public ElementId Id { get; }
        public Document Document { get; }
        public Category Category { get; internal set; }
        public Location Location { get; internal set; }

        /// <summary>An instance without a name of its own shows its type's name, as in the host.</summary>
        public string Name
        {
            get => name ?? (Document.GetElement(TypeId) as ElementType)?.Name ?? "";
            internal set => name = value;
        }

        public ParameterSet Parameters => new ParameterSet(Params);

        internal readonly List<Parameter> Params = new List<Parameter>();
        internal ElementId TypeId = ElementId.InvalidElementId;
        /// <summary>The box the model gives; null means the box comes from the geometry.</summary>
        internal BoundingBoxXYZ Box;

        public ElementId GetTypeId() => TypeId;

        public Parameter LookupParameter(string name) => Params.FirstOrDefault(p => p.Definition.Name == name);
        public IList<Parameter> GetParameters(string name) => Params.Where(p => p.Definition.Name == name).ToList();
        public Parameter get_Parameter(BuiltInParameter parameterId) => Params.FirstOrDefault(p => p.Id.IntegerValue < 0 && p.Id.IntegerValue == (int)parameterId);
        public Parameter get_Parameter(Definition definition) => Params.FirstOrDefault(p => p.Definition == definition);
        public Parameter get_Parameter(Guid guid) => Params.FirstOrDefault(p => p.IsShared && p.Guid == guid);

        /// <summary>
        /// The model box in model coordinates, for no view or a view of the element's own document;
        /// null without geometry, and null for a view of another document (a host view for a linked
        /// element), as that view does not show the element.
        /// </summary>
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            if (view != null && view.Document != Document)
            {
                return null;
            }
            if (Box != null)
            {
                return Box.Copy();
            }
            List<XYZ> points = Points().ToList();
            if (points.Count == 0)
            {
                return null;
            }
            return new BoundingBoxXYZ
            {
                Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z))
            };
        }

        /// <summary>The face a face pick gave: a PlanarFace with the scripted normal.</summary>
        public GeometryObject GetGeometryObjectFromReference(Reference reference)
        {
            return reference != null && reference.ElementId == Id && reference.Normal != null ? new PlanarFace(reference.Normal) : null;
        }

        internal virtual IEnumerable<Connector> AllConnectors => Enumerable.Empty<Connector>();

        /// <summary>Another object for the same element, as the host gives on each call.</summary>
        internal Element Wrapper() => (Element)MemberwiseClone();

        internal IEnumerable<XYZ> Points()
        {
            if (Location is LocationPoint lp)
            {
                yield return lp.Point;
            }
            if (Location is LocationCurve lc)
            {
                yield return lc.Curve.GetEndPoint(0);
                yield return lc.Curve.GetEndPoint(1);
            }
            foreach (Connector c in AllConnectors)
            {
                yield return c.Origin;
            }
        }

        /// <summary>Moves the location and the model's box by t, undone with the transaction.</summary>
        internal virtual void Translate(XYZ t)
        {
            LocationPoint lp = Location as LocationPoint;
            LocationCurve lc = Location as LocationCurve;
            XYZ oldPoint = lp?.Point;
            Curve oldCurve = lc?.Curve;
            BoundingBoxXYZ oldBox = Box;
            Document.Change(() =>
            {
                if (lp != null) lp.Point = oldPoint;
                if (lc != null) lc.Curve = oldCurve;
                Box = oldBox;
            });
            if (lp != null)
            {
                lp.Point = lp.Point + t;
            }
            if (lc != null)
            {
                lc.Curve = new Curve(lc.Curve.GetEndPoint(0) + t, lc.Curve.GetEndPoint(1) + t);
            }
            if (Box != null)
            {
                Box = Box.Copy();
                Box.Min = Box.Min + t;
                Box.Max = Box.Max + t;
            }
        }
    }

    public class ElementType : Element
    {
        internal ElementType(Document document, int id) : base(document, id) { }

        public string FamilyName { get; internal set; } = "";

        internal bool HasPreview = true;

        /// <summary>A blank placeholder of the asked size, or null for a type the model marks as having none.</summary>
        public Bitmap GetPreviewImage(Size size) => HasPreview ? new Bitmap(size.Width, size.Height) : null;
    }

    public class Level : Element
    {
        internal Level(Document document, int id) : base(document, id) { }

        internal double Elevation;
    }

    public enum CategoryType
    {
        Model,
        Annotation,
        Internal
    }

    public class Category
    {
        internal Category(string name, ElementId id, CategoryType categoryType, bool allowsBoundParameters)
        {
            Name = name;
            Id = id;
            CategoryType = categoryType;
            AllowsBoundParameters = allowsBoundParameters;
        }

        public string Name { get; }
        public ElementId Id { get; }
        public CategoryType CategoryType { get; }
        public bool AllowsBoundParameters { get; }
    }

    public class Categories : IEnumerable<Category>
    {
        internal readonly List<Category> List = new List<Category>();

        public IEnumerator<Category> GetEnumerator() => List.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum StorageType
    {
        None,
        Integer,
        Double,
        String,
        ElementId
    }

    /// <summary>Built-in parameters are known by their negative ids, which the model gives.</summary>
    public enum BuiltInParameter
    {
        INVALID = -1
    }

    public class Definition
    {
        internal Definition(string name) { Name = name; }

        public string Name { get; }
    }

    public class ParameterElement : Element
    {
        internal ParameterElement(Document document, int id, Definition definition) : base(document, id)
        {
            Definition = definition;
            Name = definition.Name;
        }

        internal readonly Definition Definition;

        public Definition GetDefinition() => Definition;
    }

    public class SharedParameterElement : ParameterElement
    {
        internal SharedParameterElement(Document document, int id, Definition definition, Guid guid) : base(document, id, definition)
        {
            GuidValue = guid;
        }

        public Guid GuidValue { get; }
    }

    public class ParameterSet : IEnumerable<Parameter>
    {
        private readonly List<Parameter> items;
        internal ParameterSet(IEnumerable<Parameter> parameters) { items = parameters.ToList(); }

        public IEnumerator<Parameter> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// A stored value, or one computed from the element (Get/Put). Set refuses a value of another
    /// storage type by returning false, and throws for a read-only parameter or outside a
    /// transaction.
    /// </summary>
    public class Parameter
    {
        internal Parameter(Element element, Definition definition, ElementId id, StorageType storageType)
        {
            owner = element;
            Definition = definition;
            Id = id;
            StorageType = storageType;
        }

        private readonly Element owner;

        /// <summary>A new wrapper of the element on each call, as in the host: only its Id tells it is the same.</summary>
        public Element Element => owner.Wrapper();
        public Definition Definition { get; }
        /// <summary>Negative for built-in parameters, else the id of the (Shared)ParameterElement.</summary>
        public ElementId Id { get; }
        public StorageType StorageType { get; }
        public bool IsReadOnly { get; internal set; }
        public bool IsShared => Guid != Guid.Empty;

        internal Guid Guid;
        /// <summary>A length: stored in feet, shown in millimetres.</summary>
        internal bool Mm;
        internal object Value;
        internal Func<object> Get;
        internal Action<object> Put;

        private object Current => Get != null ? Get() : Value;

        public double AsDouble() => StorageType == StorageType.Double ? Convert.ToDouble(Current) : 0;
        public int AsInteger() => StorageType == StorageType.Integer ? Convert.ToInt32(Current) : 0;
        public string AsString() => StorageType == StorageType.String ? (string)Current : null;
        public ElementId AsElementId() => StorageType == StorageType.ElementId ? (ElementId)Current ?? ElementId.InvalidElementId : ElementId.InvalidElementId;

        /// <summary>The value as the host shows it: lengths in whole millimetres, an id as its element's name.</summary>
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    return Mm ? (AsDouble() * 304.8).ToString("0", CultureInfo.InvariantCulture) : AsDouble().ToString("0.###", CultureInfo.InvariantCulture);
                case StorageType.Integer:
                    return AsInteger().ToString(CultureInfo.InvariantCulture);
                case StorageType.String:
                    return AsString();
                case StorageType.ElementId:
                    return Element.Document.GetElement(AsElementId())?.Name ?? "";
            }
            return null;
        }

        public bool Set(double value) => Write(StorageType.Double, value);
        public bool Set(int value) => Write(StorageType.Integer, value);
        public bool Set(string value) => Write(StorageType.String, value);
        public bool Set(ElementId value) => Write(StorageType.ElementId, value);

        private bool Write(StorageType storageType, object value)
        {
            if (IsReadOnly)
            {
                throw new InvalidOperationException("The parameter \"" + Definition.Name + "\" is read-only.");
            }
            if (storageType != StorageType)
            {
                return false;
            }
            if (Put != null)
            {
                Put(value);
                return true;
            }
            object old = Value;
            Element.Document.Change(() => Value = old);
            Value = value;
            return true;
        }

        internal Parameter CopyTo(Element element) => new Parameter(element, Definition, Id, StorageType) { Guid = Guid, Mm = Mm, IsReadOnly = IsReadOnly, Value = Value };
    }

    /// <summary>
    /// What a pick gave: the element (for a linked pick, the link instance and the element inside
    /// it), the click point and, for a face, its normal.
    /// </summary>
    public class Reference
    {
        internal Reference(ElementId elementId, ElementId linkedElementId, XYZ globalPoint, XYZ normal)
        {
            ElementId = elementId;
            LinkedElementId = linkedElementId;
            GlobalPoint = globalPoint;
            Normal = normal;
        }

        public ElementId ElementId { get; }
        public ElementId LinkedElementId { get; }
        public XYZ GlobalPoint { get; }

        internal readonly XYZ Normal;
    }
}
