/*
 * Lets the user pick three MEP elements and joins the first two with a new pipe or duct modelled
 * on the third. From each of the first two picks it takes the connector closest to the click
 * point, then slides the second element so the two connectors line up along the second connector's
 * axis. The connectors and references lists are filled in pick order, and later steps read them by
 * index. The third element's category name decides whether a pipe or a duct is created, using that
 * element's type and reference level. Any failed pick, cast or missing index ends the command as
 * cancelled instead of throwing.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaldaFen.MEP.ConnectBy_F
{
    [Transaction(TransactionMode.Manual)]
    public class ConnectPipes : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Document doc = uidoc.Document;

            Result result = Result.Succeeded;

            try
            {
                // Runs once; the loop exists so that any break below jumps straight to return with
                // the result already set.
                for (int i = 0; i < 1; i++)
                {
                    int picks = 0;
                    List<Connector> connectors = new List<Connector>();
                    List<Reference> references = new List<Reference>();
                    // Each successful pick adds one entry to both lists and bumps the counter; a
                    // failed pick breaks out with fewer than three entries.
                    while (picks < 3)
                    {
                        try
                        {
                            Reference pick = uidoc.Selection.PickObject(ObjectType.Element, new MEPSelectionFilter());

                            references.Add(pick);

                            XYZ point = pick.GlobalPoint;

                            Element selected = doc.GetElement(pick.ElementId);

                            try
                            {
                                // Family instances such as fittings expose connectors through
                                // MEPModel; for a pipe or duct this cast throws, and the MEPCurve
                                // branch below is tried instead.
                                List<Connector> allConnectors = ((FamilyInstance)selected).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();

                                // Distances are rounded to two decimals before comparing, so
                                // connectors at 1.231 and 1.234 from the click tie at 1.23, and
                                // the first in collection order wins.
                                double minp = allConnectors.Min(z => Math.Round(point.DistanceTo(z.Origin), 2));

                                Connector selectedConnector = allConnectors.Where(y => Math.Round(point.DistanceTo(y.Origin), 2) == minp).FirstOrDefault();

                                connectors.Add(selectedConnector);
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    // Same nearest-connector search for pipes and ducts; if this
                                    // cast also fails, or Min throws on an empty connector list,
                                    // the pick is abandoned uncounted.
                                    List<Connector> allConnectors = ((MEPCurve)selected).ConnectorManager.Connectors.Cast<Connector>().ToList();

                                    double minp = allConnectors.Min(z => Math.Round(point.DistanceTo(z.Origin), 2));

                                    Connector selectedConnector = allConnectors.Where(y => Math.Round(point.DistanceTo(y.Origin), 2) == minp).FirstOrDefault();

                                    connectors.Add(selectedConnector);
                                }
                                catch (Exception)
                                {
                                    result = Result.Cancelled;
                                    break;
                                }

                            }

                            picks++;
                        }
                        catch (Exception)
                        {
                            result = Result.Cancelled;
                            break;
                        }
                    }

                    // These are read before the count check, so with fewer than two picks the
                    // indexing throws and the outer catch returns cancelled.
                    Connector nCon1 = connectors[0];
                    Connector nCon2 = connectors[1];

                    XYZ p1 = nCon1.Origin;
                    XYZ p2 = nCon2.Origin;

                    // Only the second element is moved, so the first connector stays fixed as the
                    // anchor.
                    ElementId id2 = references[1].ElementId;

                    if (connectors.Count == 3)
                    {
                        // Removes from the offset p1 - p2 its part along the second connector's
                        // axis. Example: p1 (10,0,0), p2 (0,3,0) and axis (1,0,0) give p1 - p2 =
                        // (10,-3,0), dot 10 and t = (0,-3,0). The move puts p2 at (0,0,0), on the
                        // axis line through p1 and ten units from it, which leaves the gap for the
                        // new segment.
                        XYZ t = p1 - p2 - nCon2.CoordinateSystem.BasisZ.DotProduct(p1 - p2) * nCon2.CoordinateSystem.BasisZ;

                        // The third pick serves only as a template for type and level; it is not
                        // changed.
                        Element el = doc.GetElement(references[2].ElementId);
                        ElementId typeId = el.GetTypeId();

                        // The first "Reference Level" parameter on the template is used; if there
                        // is none, indexing throws and the outer catch reports cancelled.
                        ElementId level = el.GetParameters("Reference Level").ToList()[0].AsElementId();


                        using (Transaction trans = new Transaction(doc, "Connect By"))
                        {
                            trans.Start();

                            // The move shares a transaction with the creation below, so it is kept
                            // only if a segment is created and Commit runs.
                            ElementTransformUtils.MoveElement(doc, id2, t);


                            // The category is matched by its name text, so only an element named
                            // exactly Pipes or Ducts leads to a new segment.
                            if (el.Category.Name == "Pipes")
                            {
                                // The new pipe runs between the two connectors and uses the
                                // template's type and level.
                                Pipe.Create(doc, typeId, level, nCon1, nCon2);
                            }
                            else if (el.Category.Name == "Ducts")
                            {
                                Duct.Create(doc, typeId, level, nCon1, nCon2);
                            }
                            else
                            {
                                // Any other template category leaves without Commit, so the move
                                // above is discarded on dispose and the command reports cancelled.
                                result = Result.Cancelled;
                                break;
                            }



                            // Reached only after a pipe or duct was created.
                            trans.Commit();
                        }
                    }
                    else
                    {
                        result = Result.Cancelled;
                        break;
                    }
                }

            }
            catch (Exception)
            {
                result = Result.Cancelled;
            }



            return result;
        }
    }

    /// <summary>
    /// Limits picking to elements whose category name is one of twelve MEP names covering runs,
    /// fittings, accessories, flex runs, terminals, sprinklers, equipment and fixtures.
    /// </summary>
    public class MEPSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            var c = elem.Category.Name;
            if (c == "Ducts" || c == "Pipes" || c == "Duct Fittings" || c == "Pipe Fittings" || c == "Duct Accessories" ||
               c == "Pipe Accessories" || c == "Flex Ducts" || c == "Flex Pipes" || c == "Sprinklers" || c == "Air Terminals" || c == "Mechanical Equipment" || c == "Plumbing Fixtures")
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Rejects every reference, so element picks are decided by AllowElement alone.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
