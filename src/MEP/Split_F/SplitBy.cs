/*
 * Cuts pipes into pieces of a given length joined by union fittings, and moves or removes those
 * unions along a straight run. CutCurves breaks a pipe at the pipe length from its start and joins
 * the pieces with a union. It cuts again while the length before the break exceeds pipe plus
 * spool, then passes the run found by AllEl to MoveUnions. AllEl walks from an end pipe through
 * Neighbours, which follows only pipes and union fittings, and yields a list that alternates pipe,
 * union, pipe; MoveUnions and DeleteUnions rely on that order. Lengths passed in are millimetres,
 * while geometry is in Revit internal units, converted with UnitUtils.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;

namespace GaldaFen.MEP.Split_F
{
    class SplitBy
    {
        /// <summary>
        /// Restricts picking to elements whose category name is Pipes; the cutting and walking code
        /// reads their LocationCurve and pipe connectors.
        /// </summary>
        public class PSelectionFilter : ISelectionFilter
        {
            public bool AllowElement(Element elem)
            {
                if (elem.Category.Name == "Pipes")
                {
                    return true;
                }
                else
                    return false;
            }

            public bool AllowReference(Reference reference, XYZ position)
            {
                return false;
            }
        }

        public static void CutCurves(Document doc, Element el, double pipe, double spool)
        {
            // Rounded to 0.1 mm so float noise does not trigger a cut: 6000.04 rounds to 6000.0,
            // which is not greater than 6000.
            double curveLenght = Math.Round(UnitUtils.ConvertFromInternalUnits(el.LookupParameter("Length").AsDouble(), DisplayUnitType.DUT_MILLIMETERS), 1);
            XYZ point0 = (el.Location as LocationCurve).Curve.GetEndPoint(0);
            XYZ vect = (el.Location as LocationCurve).Curve.GetEndPoint(1) - point0;
            if (curveLenght > pipe)
            {  
                // Scaling the start-to-end vector by pipe / length puts the break pipe millimetres
                // from the start, e.g. 0.4 of the way along a 15000 mm pipe cut at 6000. The ratio
                // has no unit, so mixing mm lengths with an internal-unit vector works.
                Transform tr = Transform.CreateTranslation(vect * (pipe / curveLenght));

                XYZ point = tr.OfPoint(point0);
                ElementId newel = PlumbingUtils.BreakCurve(doc, el.Id, point);
                Element newEl = doc.GetElement(newel);
                foreach (var e in GetConn(el))
                {
                    foreach (var f in GetConn(newEl))
                    {
                        // The two pieces meet only at the break point, so coincident connectors
                        // show where the union goes. If creating the union fails (no union in the
                        // pipe type's routing preferences), the failure goes on to the caller,
                        // whose transaction rolls the split back: unjoined pieces would leave
                        // AllEl no neighbour to walk to.
                        if (e.Origin.IsAlmostEqualTo(f.Origin))
                        {
                            doc.Create.NewUnionFitting(e, f);
                        }
                    }
                }
                double curveLenght0 = UnitUtils.ConvertFromInternalUnits(el.LookupParameter("Length").AsDouble(), DisplayUnitType.DUT_MILLIMETERS);
                double curveLenght1 = UnitUtils.ConvertFromInternalUnits(newEl.LookupParameter("Length").AsDouble(), DisplayUnitType.DUT_MILLIMETERS);
                // The two pieces together still measure the length before the break, so this tests
                // that length against pipe + spool: with 6000 and 300, 15000 cuts el again and
                // 6200 does not.
                if (curveLenght0 + curveLenght1 > pipe + spool)
                {
                    CutCurves(doc, el, pipe, spool);
                }
                // Runs at every level of the recursion, after deeper cuts have returned, on the
                // run walked outward from el.
                MoveUnions(doc, AllEl(new List<Element> { el }), pipe, spool);
            }
        }


        /// <summary>
        /// Collects the connectors of a pipe, or of a fitting through its MEPModel. When el is not
        /// an MEPCurve the cast gives null, and the resulting exception switches to the fitting
        /// branch. An element with neither kind of connector yields an empty list.
        /// </summary>
        public static List<Connector> GetConn(Element el)
        {
            List<Connector> conect = new List<Connector>();
            try
            {
                foreach (Connector item in (el as MEPCurve).ConnectorManager.Connectors)
                {
                    conect.Add(item);
                }
            }
            catch (Exception)
            {
                try
                {
                    foreach (Connector item in (el as FamilyInstance).MEPModel.ConnectorManager.Connectors)
                    {
                        conect.Add(item);
                    }
                }
                catch (Exception)
                {

                }
            }
            return conect;
        }


        /// <summary>
        /// Assumes el is a family instance whose MEPModel is a MechanicalFitting; callers test the
        /// Pipe Fittings category first and compare the result with the enum name, e.g. Union.
        /// </summary>
        public static string Parttype(Element el)
        {
            return ((el as FamilyInstance).MEPModel as MechanicalFitting).PartType.ToString();
        }






        /// <summary>
        /// Returns a unit vector along the pipe from its far end toward the end that has a union;
        /// with unions at both ends, the last one visited decides.
        /// </summary>
        public static XYZ UnionDirection(Element el)
        {
            XYZ p1 = (el.Location as LocationCurve).Curve.GetEndPoint(0);
            XYZ p2 = (el.Location as LocationCurve).Curve.GetEndPoint(1);
            XYZ unPoint = new XYZ();
            foreach (var item in GetConn(el))
            {
                foreach (var b in item.AllRefs)
                {
                    if (b.Owner.Id != item.Owner.Id && b.Shape == ConnectorProfileType.Round && b.Owner.Category.Name == "Pipe Fittings")
                    {
                        if (Parttype(b.Owner) == "Union")
                        {
                            if (b.Origin.DistanceTo(p2) < b.Origin.DistanceTo(p1))
                            {
                                unPoint = p2;
                            }
                            else unPoint = p1;
                        }
                    }
                }
            }
            XYZ pp1 = new XYZ();
            if (unPoint == p2)
            {
                pp1 = p1;
            }
            else pp1 = p2;
            return (unPoint - pp1).Normalize();
        }
        /// <summary>
        /// Lists elements joined to el through round connectors, keeping only pipes and union
        /// fittings, so other fittings such as elbows end a run. A pipe with a union at one end
        /// only gives a count of 1, which callers use to find run ends. The category test comes
        /// first, so Parttype is called only on pipe fittings.
        /// </summary>
        public static List<Element> Neighbours(Element el)
        {
            List<Element> lis = new List<Element>();
            foreach (var item in GetConn(el))
            {
                foreach (var b in item.AllRefs)
                {
                    if (b.Owner.Id != item.Owner.Id && b.Shape == ConnectorProfileType.Round)
                    {
                        if (b.Owner.Category.Name == "Pipe Fittings" && Parttype(b.Owner) == "Union")
                        {
                            lis.Add(b.Owner);
                        }
                        if (b.Owner.Category.Name == "Pipes")
                        {
                            lis.Add(b.Owner);
                        }
                    }
                }
            }
            return lis;
        }
        /// <summary>
        /// Walks a run outward from the last element of els and returns els itself, extended in
        /// place. For P1-U1-P2-U2-P3, starting from [P1] the list grows to [P1, U1, P2, U2, P3] and
        /// stops at P3, a pipe with one neighbour that is not the start.
        /// </summary>
        public static List<Element> AllEl(List<Element> els)
        {
            foreach (Element item in Neighbours(els.Last()))
            {
                if (!els.Select(e => e.Id).ToList().Contains(item.Id))
                {
                    els.Add(item);
                }
            }
            // The Id check keeps the walk from ending at the start element, which also has one
            // neighbour.
            if (els.Last().Category.Name == "Pipes" && Neighbours(els.Last()).Count == 1 && els.Last().Id != els.First().Id)
            {
                return els;
            }
            else
                if (els.Last().Category.Name != "Pipes" && Neighbours(els.Last()).Count == 1 && els.Last().Id != els.First().Id)
            {
                // A union with one neighbour is a loose end of the run; dropping it leaves the
                // list ending with a pipe.
                els.Remove(els.Last());
                return els;
            }
            else
                return AllEl(els);
        }


        /// <summary>
        /// Expects els in AllEl's order, so fit[i] is the union between pips[i] and pips[i+1]. It
        /// also expects a straight run, since the one direction taken from the first pipe serves
        /// every move.
        /// </summary>
        public static void MoveUnions(Document doc, List<Element> els, double pipe, double spool)
        {
            List<Element> pips = els.Where(e => e.Category.Name == "Pipes").ToList();
            List<Element> fit = els.Where(e => e.Category.Name != "Pipes").ToList();
            XYZ vect = UnionDirection(pips[0]);
            foreach (var item in pips)
            {
                double pipelength = item.LookupParameter("Length").AsDouble();
                // Distance that would bring this pipe to spool length, in internal units: a 6000
                // mm pipe with spool 300 gives −5700 mm, moving the union 5700 mm against vect.
                double tr0 = UnitUtils.ConvertToInternalUnits(spool, DisplayUnitType.DUT_MILLIMETERS) - pipelength;
                XYZ newveritc = vect * (tr0);
                int index = pips.IndexOf(item);
                if (index < pips.Count - 1)
                {
                    ElementTransformUtils.MoveElement(doc, fit[index].Id, newveritc);
                }
                else
                {
                    // For the last pipe, the two end elements are dropped, and everything between
                    // them shifts by vect times (last pipe length − spool).
                    List<Element> elsd = new List<Element>();
                    elsd.AddRange(els);
                    elsd.Remove(elsd.Last());
                    elsd.Remove(elsd.First());
                    ElementTransformUtils.MoveElements(doc, elsd.Select(u => u.Id).ToList(), newveritc.Negate());
                }
            }
            // A second pass compares each pipe's length, rounded to 0.1 mm, with pipe. Where it is
            // longer, the union after it moves by pipe − length along vect: 6300 with pipe 6000
            // moves it 300 mm against vect.
            foreach (var item in pips)
            {
                double pipelength = item.LookupParameter("Length").AsDouble();
                double pipelenght0 = Math.Round(UnitUtils.ConvertFromInternalUnits(pipelength, DisplayUnitType.DUT_MILLIMETERS), 1);
                double tr0 = UnitUtils.ConvertToInternalUnits(pipe, DisplayUnitType.DUT_MILLIMETERS) - pipelength;
                XYZ newveritc = vect * (tr0);
                int index = pips.IndexOf(item);
                if (index < pips.Count - 1 && pipelenght0 > pipe)
                {
                    ElementTransformUtils.MoveElement(doc, fit[index].Id, newveritc);
                }
            }
        }
        /// <summary>
        /// Deletes each union that has a neighbour whose length, rounded to whole millimetres,
        /// equals spool; with spool 300, a 299.6 mm neighbour counts.
        /// </summary>
        public static void DeleteUnions(Document doc, List<Element> els, double spool)
        {
            List<Element> fit = els.Where(e => e.Category.Name != "Pipes").ToList();
            List<int> delet = new List<int>();
            foreach (var item in fit)
            {
                if (Neighbours(item).Any(p => Math.Round(UnitUtils.ConvertFromInternalUnits(p.LookupParameter("Length").AsDouble(), DisplayUnitType.DUT_MILLIMETERS)) == spool))
                {
                    delet.Add(item.Id.IntegerValue);
                }
            }
            // All ids are collected before any deletion, so every Neighbours check sees the whole
            // run.
            // Deleted fittings stay in els.
            foreach (var item in delet)
            {
                doc.Delete(new ElementId(item));
            }
        }
    }
}
