// A stand-in of the host program's API (not the host): the document, its transactions (undone
// when disposed without Commit), collectors, moves, geometry joins and links.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        private List<Action> undo;
        private int nextId = 1;
        private readonly Dictionary<string, Definition> definitions = new Dictionary<string, Definition>();

        internal Document(string title, bool isLinked)
        {
            Title = title;
            IsLinked = isLinked;
            Create = new DocumentCreation(this);
        }

        public string Title { get; }
        public View ActiveView { get; internal set; }
        public Settings Settings { get; } = new Settings();
        public DocumentCreation Create { get; }

        internal readonly bool IsLinked;
        internal readonly SortedDictionary<int, Element> Elements = new SortedDictionary<int, Element>();
        /// <summary>Geometry joins, each as the ordered pair given to JoinGeometry.</summary>
        internal readonly List<Element[]> Joins = new List<Element[]>();
        /// <summary>One line per finished transaction: its name and whether it was committed.</summary>
        internal readonly List<string> Log = new List<string>();
        internal Transaction Open;

        public Element GetElement(ElementId id) => id != null && Elements.TryGetValue(id.IntegerValue, out Element e) ? e : null;

        /// <summary>Removes the element, its connector joints and its geometry joins.</summary>
        public ICollection<ElementId> Delete(ElementId elementId)
        {
            Element e = GetElement(elementId) ?? throw new ArgumentException("The document has no element " + elementId + ".");
            foreach (Connector c in e.AllConnectors)
            {
                foreach (Connector other in c.Refs.ToList())
                {
                    c.Unjoin(other);
                }
            }
            foreach (Element[] pair in Joins.Where(p => p.Contains(e)).ToList())
            {
                Change(() => Joins.Add(pair));
                Joins.Remove(pair);
            }
            Change(() => Elements.Add(e.Id.IntegerValue, e));
            Elements.Remove(e.Id.IntegerValue);
            // Only the given id is returned here, whereas the host also returns the ids of every
            // element deleted along with it.
            return new List<ElementId> { elementId };
        }

        /// <summary>Every model change comes through here: it needs an open transaction, as in the host.</summary>
        internal void Change(Action undoIt)
        {
            if (Open == null)
            {
                throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
            }
            undo.Add(undoIt);
        }

        internal void Begin(Transaction transaction)
        {
            if (IsLinked)
            {
                throw new InvalidOperationException("A linked document cannot be modified.");
            }
            if (Open != null)
            {
                throw new InvalidOperationException("Another transaction is already open in the document.");
            }
            Open = transaction;
            undo = new List<Action>();
        }

        internal void End(bool commit, string name)
        {
            if (!commit)
            {
                for (int i = undo.Count - 1; i >= 0; i--)
                {
                    undo[i]();
                }
            }
            Open = null;
            undo = null;
            Log.Add("\"" + name + "\" " + (commit ? "committed" : "rolled back"));
        }

        internal int NextId => nextId;

        /// <summary>Adds an element as the model has it (no transaction needed).</summary>
        internal void Add(Element e)
        {
            Elements[e.Id.IntegerValue] = e;
            nextId = Math.Max(nextId, e.Id.IntegerValue + 1);
        }

        /// <summary>Adds an element the add-in creates, undone with the transaction.</summary>
        internal void AddNew(Element e)
        {
            Change(() => Elements.Remove(e.Id.IntegerValue));
            Add(e);
        }

        /// <summary>The category of that name, made as a model category on first use.</summary>
        internal Category GetCategory(string name)
        {
            Category c = Settings.Categories.List.FirstOrDefault(x => x.Name == name);
            if (c == null)
            {
                c = new Category(name, new ElementId(-2000000 - Settings.Categories.List.Count), CategoryType.Model, true);
                Settings.Categories.List.Add(c);
            }
            return c;
        }

        /// <summary>One Definition per kind and name, shared by all the document's parameters of that name.</summary>
        internal Definition GetDefinition(string kind, string name)
        {
            if (!definitions.TryGetValue(kind + ":" + name, out Definition d))
            {
                d = new Definition(name);
                definitions.Add(kind + ":" + name, d);
            }
            return d;
        }
    }

    public class Settings
    {
        public Categories Categories { get; } = new Categories();
    }

    public class Transaction : IDisposable
    {
        private readonly Document document;
        private readonly string name;

        public Transaction(Document document, string name)
        {
            this.document = document;
            this.name = name;
        }

        /// <summary>
        /// Start and Commit return nothing in this stub, while the host's versions return a
        /// TransactionStatus.
        /// </summary>
        public void Start() => document.Begin(this);

        public void Commit()
        {
            if (document.Open != this)
            {
                throw new InvalidOperationException("The transaction has not been started.");
            }
            document.End(true, name);
        }

        /// <summary>Disposed without Commit, every change since Start is undone.</summary>
        public void Dispose()
        {
            if (document.Open == this)
            {
                document.End(false, name);
            }
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private List<Element> items;

        public FilteredElementCollector(Document document)
        {
            // This stub yields every element even when no filter is applied, while the host throws
            // when an unfiltered collector is read.
            items = document.Elements.Values.ToList();
        }

        /// <summary>What the view shows; for a schedule, its rows' elements.</summary>
        public FilteredElementCollector(Document document, ElementId viewId)
        {
            View view = document.GetElement(viewId) as View ?? throw new ArgumentException("viewId is not a view of the document.");
            items = view.Shown().ToList();
        }

        public FilteredElementCollector OfClass(Type type)
        {
            items = items.Where(type.IsInstanceOfType).ToList();
            return this;
        }

        public FilteredElementCollector WhereElementIsNotElementType()
        {
            items = items.Where(e => !(e is ElementType)).ToList();
            return this;
        }

        public IList<Element> ToElements() => items.ToList();

        public IEnumerator<Element> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BoundingBoxIntersectsFilter
    {
        private readonly Outline outline;

        public BoundingBoxIntersectsFilter(Outline outline) { this.outline = outline; }

        /// <summary>True when the element's model box overlaps the outline (touching counts).</summary>
        public bool PassesFilter(Element element)
        {
            BoundingBoxXYZ b = element.get_BoundingBox(null);
            return b != null
                && b.Min.X <= outline.Max.X && b.Max.X >= outline.Min.X
                && b.Min.Y <= outline.Max.Y && b.Max.Y >= outline.Min.Y
                && b.Min.Z <= outline.Max.Z && b.Max.Z >= outline.Min.Z;
        }
    }

    public static class JoinGeometryUtils
    {
        public static bool AreElementsJoined(Document document, Element firstElement, Element secondElement)
        {
            return document.Joins.Any(p => (p[0].Id == firstElement.Id && p[1].Id == secondElement.Id) || (p[0].Id == secondElement.Id && p[1].Id == firstElement.Id));
        }

        public static void JoinGeometry(Document document, Element firstElement, Element secondElement)
        {
            // This stub joins any two distinct elements without looking at their geometry, while
            // the host also throws for elements it cannot join.
            if (firstElement.Id == secondElement.Id || AreElementsJoined(document, firstElement, secondElement))
            {
                throw new ArgumentException("The elements are already joined.");
            }
            Element[] pair = { firstElement, secondElement };
            document.Change(() => document.Joins.Remove(pair));
            document.Joins.Add(pair);
        }
    }

    public static class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation)
        {
            MoveElements(document, new[] { elementToMove }, translation);
        }

        /// <summary>
        /// Moves the elements and their connectors. A pipe or duct end joined to a moved connector,
        /// whose own element is not moved, follows that connector, so joined runs stretch.
        /// </summary>
        public static void MoveElements(Document document, ICollection<ElementId> elementsToMove, XYZ translation)
        {
            List<Element> moved = elementsToMove.Distinct().Select(id => document.GetElement(id) ?? throw new ArgumentException("The document has no element " + id + ".")).ToList();
            HashSet<int> ids = new HashSet<int>(moved.Select(e => e.Id.IntegerValue));
            foreach (Element e in moved)
            {
                e.Translate(translation);
            }
            foreach (Element e in moved)
            {
                foreach (Connector c in e.AllConnectors)
                {
                    foreach (Connector other in c.Refs)
                    {
                        if (!ids.Contains(other.Owner.Id.IntegerValue) && other.Owner is MEPCurve curve)
                        {
                            curve.SetEnd(other.End, c.Origin);
                        }
                    }
                }
            }
        }
    }

    public enum LinkedFileStatus
    {
        Loaded,
        Unloaded,
        NotFound
    }

    public class ExternalFileReference
    {
        private readonly LinkedFileStatus status;
        internal ExternalFileReference(LinkedFileStatus status) { this.status = status; }

        public LinkedFileStatus GetLinkedFileStatus() => status;
    }

    public class RevitLinkType : ElementType
    {
        internal RevitLinkType(Document document, int id) : base(document, id) { }

        internal LinkedFileStatus Status;

        public ExternalFileReference GetExternalFileReference() => new ExternalFileReference(Status);
    }

    public class RevitLinkInstance : Element
    {
        internal RevitLinkInstance(Document document, int id) : base(document, id) { }

        internal Document LinkDocument;
        internal Transform Transform = Transform.Identity;

        /// <summary>Null unless the link's type is loaded.</summary>
        public Document GetLinkDocument() => (Document.GetElement(TypeId) as RevitLinkType)?.Status == LinkedFileStatus.Loaded ? LinkDocument : null;

        public Transform GetTotalTransform() => Transform.Copy();
    }
}
