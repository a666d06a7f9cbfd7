// A stand-in of the host program's API (not the host): the person's picks, taken one by one from
// the script in the model; Esc, or no pick left, throws OperationCanceledException.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType
    {
        Element,
        Face,
        LinkedElement
    }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    /// <summary>
    /// One scripted click: an element (Link >= 0: Element is the id inside that link instance's
    /// document), with its click point and face normal if given; or a rectangle's ids; or Esc.
    /// </summary>
    internal class Pick
    {
        internal int Element = -1, Link = -1;
        internal XYZ Point, Normal;
        internal List<int> Rectangle;
        internal bool Esc;
    }

    public class Selection
    {
        private readonly Document document;
        internal Selection(Document document) { this.document = document; }

        internal readonly Queue<Pick> Picks = new Queue<Pick>();
        internal List<ElementId> Ids = new List<ElementId>();

        public ICollection<ElementId> GetElementIds() => Ids.ToList();
        public void SetElementIds(ICollection<ElementId> elementIds) => Ids = elementIds.ToList();

        public Reference PickObject(ObjectType objectType, string statusPrompt) => PickObject(objectType, null, statusPrompt);
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter) => PickObject(objectType, selectionFilter, null);

        /// <summary>
        /// Takes the next scripted pick. One the filter refuses (or that is not of the kind asked)
        /// cannot be clicked in the host, so it is skipped and the next one is taken.
        /// </summary>
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            while (true)
            {
                Pick pick = Next(false);
                Element element;
                Reference reference;
                if (objectType == ObjectType.LinkedElement)
                {
                    element = document.GetElement(new ElementId(pick.Link)) as RevitLinkInstance;
                    Element inner = (element as RevitLinkInstance)?.GetLinkDocument()?.GetElement(new ElementId(pick.Element));
                    if (inner == null)
                    {
                        Refused(pick, "it is not an element of a loaded link");
                        continue;
                    }
                    reference = new Reference(element.Id, inner.Id, pick.Point ?? ((RevitLinkInstance)element).GetTotalTransform().OfPoint(Centre(inner)), null);
                }
                else
                {
                    element = document.GetElement(new ElementId(pick.Link >= 0 ? pick.Link : pick.Element));
                    if (element == null)
                    {
                        Refused(pick, "the document has no such element");
                        continue;
                    }
                    reference = new Reference(element.Id, ElementId.InvalidElementId, pick.Point ?? Centre(element), objectType == ObjectType.Face ? pick.Normal ?? XYZ.BasisZ : null);
                }
                if (selectionFilter != null && !Allowed(selectionFilter, element, objectType == ObjectType.Element ? null : reference))
                {
                    Refused(pick, "the selection filter refuses it");
                    continue;
                }
                return reference;
            }
        }

        public IList<Element> PickElementsByRectangle(string statusPrompt) => PickElementsByRectangle(null, statusPrompt);
        public IList<Element> PickElementsByRectangle(ISelectionFilter selectionFilter) => PickElementsByRectangle(selectionFilter, null);

        /// <summary>The next scripted rectangle's elements, less those the filter refuses.</summary>
        public IList<Element> PickElementsByRectangle(ISelectionFilter selectionFilter, string statusPrompt)
        {
            return Next(true).Rectangle.Select(i => document.GetElement(new ElementId(i)))
                .Where(e => e != null && (selectionFilter == null || Allowed(selectionFilter, e, null))).ToList();
        }

        private Pick Next(bool rectangle)
        {
            Pick pick = Picks.Count > 0 ? Picks.Dequeue() : null;
            if (pick != null && !pick.Esc && (pick.Rectangle != null) != rectangle)
            {
                Console.WriteLine("Script: a " + (rectangle ? "rectangle" : "single pick") + " is asked but the next scripted pick is not one: taken as Esc.");
                pick = null;
            }
            if (pick == null || pick.Esc)
            {
                throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
            }
            return pick;
        }

        private static void Refused(Pick pick, string why)
        {
            Console.WriteLine("Pick of element " + (pick.Link >= 0 ? pick.Link + "/" : "") + pick.Element + " refused (" + why + "): the next scripted pick is taken.");
        }

        /// <summary>A filter that throws refuses, as a click the host would not take.</summary>
        private static bool Allowed(ISelectionFilter filter, Element element, Reference reference)
        {
            try
            {
                return filter.AllowElement(element) && (reference == null || filter.AllowReference(reference, reference.GlobalPoint));
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static XYZ Centre(Element element)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            return box == null ? XYZ.Zero : (box.Min + box.Max) / 2;
        }
    }
}
