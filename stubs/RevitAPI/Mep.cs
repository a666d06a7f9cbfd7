// A stand-in of the host program's API (not the host): pipes, ducts, fittings and their
// connectors, joined on both sides, computed from the model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Plumbing;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// The host's ConnectorType also has members this stub lacks, such as Invalid, Physical,
    /// Logical, Reference, BlankEnd and AnyEnd; only End, Curve and MasterSurface exist here.
    /// </summary>
    public enum ConnectorType
    {
        End,
        Curve,
        MasterSurface
    }

    /// <summary>
    /// The host's ConnectorProfileType also has an Invalid member, which this stub does not define.
    /// </summary>
    public enum ConnectorProfileType
    {
        Round,
        Rectangular,
        Oval
    }

    /// <summary>
    /// The host's PartType has many more members, such as Normal, Wye, JunctionBox and the tap
    /// kinds. Here the only members are these seven, and a fitting can take no other value.
    /// </summary>
    public enum PartType
    {
        Undefined,
        Elbow,
        Tee,
        Cross,
        Transition,
        Union,
        Cap
    }

    /// <summary>
    /// The host's Connector also carries size, domain and system members, such as Radius, Width,
    /// Height, Domain and MEPSystem. This stub has none of them, so code that reads them cannot run
    /// against it.
    /// </summary>
    public class Connector
    {
        internal Connector(Element owner, int id, ConnectorType connectorType, ConnectorProfileType shape)
        {
            Owner = owner;
            Id = id;
            ConnectorType = connectorType;
            Shape = shape;
        }

        public int Id { get; }
        public Element Owner { get; }
        public ConnectorType ConnectorType { get; }
        public ConnectorProfileType Shape { get; }

        /// <summary>0 or 1 for an end of a pipe or duct, whose place comes from its curve; else -1.</summary>
        internal int End = -1;
        /// <summary>Place and outward direction of a family instance's connector.</summary>
        internal XYZ At, Direction;
        internal readonly List<Connector> Refs = new List<Connector>();
        /// <summary>The MasterSurface reference that a pipe or duct end also lists in AllRefs.</summary>
        internal Connector Surface;

        private Curve Curve => ((LocationCurve)Owner.Location).Curve;

        public XYZ Origin => End >= 0 ? Curve.GetEndPoint(End) : At;

        /// <summary>BasisZ points out of the element at this connector.</summary>
        public Transform CoordinateSystem
        {
            get
            {
                XYZ z = End >= 0 ? (Curve.GetEndPoint(End) - Curve.GetEndPoint(1 - End)).Normalize() : Direction.Normalize();
                XYZ x = (Math.Abs(z.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX).CrossProduct(z).Normalize();
                Transform t = Transform.CreateTranslation(Origin);
                t.BasisX = x;
                t.BasisY = z.CrossProduct(x);
                t.BasisZ = z;
                return t;
            }
        }

        public ConnectorSet AllRefs => new ConnectorSet(Surface == null ? Refs : Refs.Concat(new[] { Surface }));

        public bool IsConnectedTo(Connector connector) => Refs.Contains(connector);

        /// <summary>Joins both sides; the two connectors must sit at the same point.</summary>
        public void ConnectTo(Connector connector)
        {
            if (connector.Owner.Id == Owner.Id || IsConnectedTo(connector))
            {
                throw new InvalidOperationException("The connectors cannot be joined: they are of one element or already joined.");
            }
            if (Origin.DistanceTo(connector.Origin) > 1e-6)
            {
                throw new InvalidOperationException("The connectors cannot be joined: they are not at the same point.");
            }
            Join(connector);
        }

        public void DisconnectFrom(Connector connector)
        {
            if (!IsConnectedTo(connector))
            {
                throw new InvalidOperationException("The connectors are not joined.");
            }
            Unjoin(connector);
        }

        internal void Join(Connector other)
        {
            Owner.Document.Change(() => Detach(other));
            Attach(other);
        }

        internal void Unjoin(Connector other)
        {
            Owner.Document.Change(() => Attach(other));
            Detach(other);
        }

        internal void Attach(Connector other)
        {
            Refs.Add(other);
            other.Refs.Add(this);
        }

        private void Detach(Connector other)
        {
            Refs.Remove(other);
            other.Refs.Remove(this);
        }
    }

    /// <summary>
    /// This stub's ConnectorSet can only be enumerated. The host's ConnectorSet also has Size,
    /// IsEmpty, Contains, Insert and Erase, and none of these exist here.
    /// </summary>
    public class ConnectorSet : IEnumerable<Connector>
    {
        private readonly List<Connector> items;
        internal ConnectorSet(IEnumerable<Connector> connectors) { items = connectors.ToList(); }

        public IEnumerator<Connector> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConnectorManager
    {
        internal readonly List<Connector> List = new List<Connector>();

        public ConnectorSet Connectors => new ConnectorSet(List);
        public ConnectorSet UnusedConnectors => new ConnectorSet(List.Where(c => c.Refs.Count == 0));

        public Connector Lookup(int index) => List.FirstOrDefault(c => c.Id == index);
    }

    public class MEPModel
    {
        public ConnectorManager ConnectorManager { get; internal set; }
    }

    public class MechanicalFitting : MEPModel
    {
        public PartType PartType { get; internal set; }
    }

    public class FamilyInstance : Element
    {
        internal FamilyInstance(Document document, int id) : base(document, id) { }

        /// <summary>Null for an instance the model gives no connectors.</summary>
        public MEPModel MEPModel { get; internal set; }

        internal override IEnumerable<Connector> AllConnectors => MEPModel?.ConnectorManager?.List ?? Enumerable.Empty<Connector>();

        internal override void Translate(XYZ t)
        {
            base.Translate(t);
            foreach (Connector c in AllConnectors)
            {
                XYZ old = c.At;
                Document.Change(() => c.At = old);
                c.At = old + t;
            }
        }
    }

    /// <summary>
    /// A pipe or duct: a curve with an end connector at each end, "Length" computed from the
    /// curve, "Reference Level" behind ReferenceLevel, and "Offset" (the middle's height above
    /// the level) behind LevelOffset; setting the offset moves the curve up or down.
    /// </summary>
    public class MEPCurve : Element
    {
        internal const int LengthId = -1001, LevelId = -1002, OffsetId = -1003;

        internal MEPCurve(Document document, int id) : base(document, id) { }

        public ConnectorManager ConnectorManager { get; private set; }

        public Level ReferenceLevel
        {
            get => Document.GetElement(get_Parameter((BuiltInParameter)LevelId).AsElementId()) as Level;
            set => get_Parameter((BuiltInParameter)LevelId).Set(value.Id);
        }

        public double LevelOffset
        {
            get => ((LocationCurve)Location).Curve.Middle.Z - (ReferenceLevel?.Elevation ?? 0);
            set => get_Parameter((BuiltInParameter)OffsetId).Set(value);
        }

        internal override IEnumerable<Connector> AllConnectors => ConnectorManager.List;

        internal Curve Curve => ((LocationCurve)Location).Curve;

        internal void SetEnd(int end, XYZ point)
        {
            LocationCurve lc = (LocationCurve)Location;
            Curve old = lc.Curve;
            Document.Change(() => lc.Curve = old);
            lc.Curve = end == 0 ? new Curve(point, old.GetEndPoint(1)) : new Curve(old.GetEndPoint(0), point);
        }

        /// <summary>Gives the element its curve a..b, its two ends and its three computed parameters.</summary>
        internal void Build(ElementId typeId, ElementId levelId, XYZ a, XYZ b, ConnectorProfileType shape, Category category)
        {
            TypeId = typeId;
            Category = category;
            Location = new LocationCurve { Curve = new Curve(a, b) };
            ConnectorManager = new ConnectorManager();
            for (int end = 0; end < 2; end++)
            {
                ConnectorManager.List.Add(new Connector(this, end, ConnectorType.End, shape)
                {
                    End = end,
                    Surface = new Connector(this, end, ConnectorType.MasterSurface, shape) { End = end }
                });
            }
            Params.Add(new Parameter(this, Document.GetDefinition("builtin", "Length"), new ElementId(LengthId), StorageType.Double) { Mm = true, IsReadOnly = true, Get = () => Curve.Length });
            Params.Add(new Parameter(this, Document.GetDefinition("builtin", "Reference Level"), new ElementId(LevelId), StorageType.ElementId) { Value = levelId });
            Params.Add(new Parameter(this, Document.GetDefinition("builtin", "Offset"), new ElementId(OffsetId), StorageType.Double)
            {
                Mm = true,
                Get = () => LevelOffset,
                Put = v => ElementTransformUtils.MoveElement(Document, Id, new XYZ(0, 0, (double)v - LevelOffset))
            });
        }

        /// <summary>Pipe.Create and Duct.Create: a new segment from c1's origin to c2's, joined at both ends.</summary>
        internal static T Create<T>(T curve, ElementId typeId, ElementId levelId, Connector c1, Connector c2, ConnectorProfileType shape, string category) where T : MEPCurve
        {
            Document document = curve.Document;
            if (!(document.GetElement(levelId) is Level))
            {
                throw new ArgumentException("levelId is not a level of the document.");
            }
            if (c1.Origin.DistanceTo(c2.Origin) < 1e-6)
            {
                throw new ArgumentException("The connectors are at the same point.");
            }
            curve.Build(typeId, levelId, c1.Origin, c2.Origin, shape, document.GetCategory(category));
            document.AddNew(curve);
            curve.ConnectorManager.List[0].Join(c1);
            curve.ConnectorManager.List[1].Join(c2);
            return curve;
        }
    }

    public class DocumentCreation
    {
        private readonly Document document;
        internal DocumentCreation(Document document) { this.document = document; }

        /// <summary>
        /// A "Pipe Fittings" instance, PartType Union, at the two connectors' common point, joined
        /// to both. Its type is the union the pipe type names; a pipe type that names none throws, as
        /// the host does for a pipe type whose routing preferences hold no union.
        /// </summary>
        public FamilyInstance NewUnionFitting(Connector connector1, Connector connector2)
        {
            if (connector1.Origin.DistanceTo(connector2.Origin) > 1e-6 || connector1.Refs.Count > 0 || connector2.Refs.Count > 0)
            {
                throw new InvalidOperationException("A union needs two free connectors at the same point.");
            }
            FamilyInstance union = new FamilyInstance(document, document.NextId)
            {
                Category = document.GetCategory("Pipe Fittings"),
                Location = new LocationPoint { Point = connector1.Origin },
                TypeId = (document.GetElement(connector1.Owner.GetTypeId()) as PipeType)?.Union ?? throw new InvalidOperationException("The pipe type's routing preferences hold no union.")
            };
            MechanicalFitting model = new MechanicalFitting { PartType = PartType.Union, ConnectorManager = new ConnectorManager() };
            Connector[] joined = { connector1, connector2 };
            for (int i = 0; i < 2; i++)
            {
                model.ConnectorManager.List.Add(new Connector(union, i + 1, ConnectorType.End, joined[i].Shape) { At = joined[i].Origin, Direction = joined[i].CoordinateSystem.BasisZ.Negate() });
            }
            union.MEPModel = model;
            document.AddNew(union);
            model.ConnectorManager.List[0].Join(connector1);
            model.ConnectorManager.List[1].Join(connector2);
            return union;
        }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeType : ElementType
    {
        internal PipeType(Document document, int id) : base(document, id) { }

        /// <summary>The union fitting type NewUnionFitting places for this pipe type.</summary>
        internal ElementId Union;
    }

    public class Pipe : MEPCurve
    {
        internal Pipe(Document document, int id) : base(document, id) { }

        public static Pipe Create(Document document, ElementId pipeTypeId, ElementId levelId, Connector startConnector, Connector endConnector)
        {
            if (!(document.GetElement(pipeTypeId) is PipeType))
            {
                throw new ArgumentException("pipeTypeId is not a pipe type.");
            }
            return Create(new Pipe(document, document.NextId), pipeTypeId, levelId, startConnector, endConnector, ConnectorProfileType.Round, "Pipes");
        }
    }

    public static class PlumbingUtils
    {
        /// <summary>
        /// The pipe keeps point..end 1. A new pipe of the same type, level and parameters takes
        /// end 0..point and end 0's joints; its id is returned.
        /// </summary>
        public static ElementId BreakCurve(Document document, ElementId pipeId, XYZ ptBreak)
        {
            Pipe pipe = document.GetElement(pipeId) as Pipe ?? throw new ArgumentException("pipeId is not a pipe.");
            XYZ p0 = pipe.Curve.GetEndPoint(0);
            XYZ dir = (pipe.Curve.GetEndPoint(1) - p0).Normalize();
            double along = (ptBreak - p0).DotProduct(dir);
            if ((p0 + dir * along).DistanceTo(ptBreak) > 1e-6 || along < 1e-6 || along > pipe.Curve.Length - 1e-6)
            {
                throw new ArgumentException("The point is not inside the pipe.");
            }
            Pipe part = new Pipe(document, document.NextId);
            part.Build(pipe.GetTypeId(), pipe.get_Parameter((BuiltInParameter)MEPCurve.LevelId).AsElementId(), p0, ptBreak, pipe.ConnectorManager.List[0].Shape, pipe.Category);
            part.Params.AddRange(pipe.Params.Where(p => p.Id.IntegerValue > MEPCurve.LengthId || p.Id.IntegerValue < MEPCurve.OffsetId).Select(p => p.CopyTo(part)));
            document.AddNew(part);
            Connector end0 = pipe.ConnectorManager.List[0];
            foreach (Connector other in end0.Refs.ToList())
            {
                end0.Unjoin(other);
                part.ConnectorManager.List[0].Join(other);
            }
            pipe.SetEnd(0, ptBreak);
            return part.Id;
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class DuctType : ElementType
    {
        internal DuctType(Document document, int id) : base(document, id) { }

        internal ConnectorProfileType Shape = ConnectorProfileType.Rectangular;
    }

    public class Duct : MEPCurve
    {
        internal Duct(Document document, int id) : base(document, id) { }

        public static Duct Create(Document document, ElementId ductTypeId, ElementId levelId, Connector startConnector, Connector endConnector)
        {
            DuctType type = document.GetElement(ductTypeId) as DuctType ?? throw new ArgumentException("ductTypeId is not a duct type.");
            return Create(new Duct(document, document.NextId), ductTypeId, levelId, startConnector, endConnector, type.Shape, "Ducts");
        }
    }
}
