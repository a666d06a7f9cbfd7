/*
 * Snaps one MEP element onto another and connects them. The user picks two elements, and the
 * connector closest to each click is found. The second element is then moved by the offset between
 * the connectors, so its connector lands on the first, and ConnectTo joins them. Connector lookup
 * tries the family instance route first and the curve route second, and both use the same
 * rounded-distance rule. The connectors and references lists stay in pick order and feed the
 * transaction. Already connected pairs, failed picks and errors are all reported as cancelled, and
 * nothing is committed in those cases.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaldaFen.MEP.ConnectTo_F
{
    [Transaction(TransactionMode.Manual)]
    public class ConnectTo : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Document doc = uidoc.Document;

            // Stays succeeded only if the connect path completes; every other path overwrites it
            // with cancelled.
            Result result = Result.Succeeded;

            try
            {
                // Single pass, so that any break exits directly to return.
                for (int i = 0; i < 1; i++)
                {
                    int picks = 0;
                    List<Connector> connectors = new List<Connector>();
                    // Kept alongside the connectors so the element of the second pick can be moved
                    // by its Id.
                    List<Reference> references = new List<Reference>();
                    while (picks < 2)
                    {
                        try
                        {
                            Reference pick = uidoc.Selection.PickObject(ObjectType.Element, new MEPSelectionFilter());

                            references.Add(pick);

                            XYZ point = pick.GlobalPoint;

                            Element selected = doc.GetElement(pick.ElementId);

                            try
                            {
                                // The cast throws for pipes and ducts, which sends them to the
                                // MEPCurve branch.
                                List<Connector> allConnectors = ((FamilyInstance)selected).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();

                                // Distances are rounded to two decimals first: 0.504 and 0.496
                                // both become 0.50, and that tie is won by whichever connector
                                // comes first.
                                double minp = allConnectors.Min(z => Math.Round(point.DistanceTo(z.Origin), 2));

                                Connector selectedConnector = allConnectors.Where(y => Math.Round(point.DistanceTo(y.Origin), 2) == minp).FirstOrDefault();

                                connectors.Add(selectedConnector);
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    // Curve fallback; if it also fails, for example because Min
                                    // throws on an element with no connectors, picking stops and
                                    // the pick is not counted.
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
                            // Escape during PickObject lands here and is reported as cancelled.
                            result = Result.Cancelled;
                            break;
                        }
                    }

                    // These are read before the count check, so fewer than two picks throw here
                    // and reach the outer catch.
                    Connector nCon1 = connectors[0];
                    Connector nCon2 = connectors[1];

                    XYZ p1 = nCon1.Origin;
                    XYZ p2 = nCon2.Origin;

                    ElementId id2 = references[1].ElementId;

                    if (connectors.Count == 2)
                    {
                        // Offset that carries the second connector onto the first. Example: p1
                        // (4,1,0) and p2 (1,1,0) give t = (3,0,0), so the second element shifts
                        // three units along X and p2 ends at (4,1,0).
                        XYZ t = p1 - p2;


                        using (Transaction trans = new Transaction(doc, "Connect To"))
                        {
                            trans.Start();
                            try
                            {
                                // A pair that is already connected is not moved again; the break
                                // leaves the using block without Commit, so the transaction is
                                // rolled back.
                                if (!nCon1.IsConnectedTo(nCon2))
                                {
                                    // Moves the whole second element, not just its connector,
                                    // while the first element stays put.
                                    ElementTransformUtils.MoveElement(doc, id2, t);

                                    nCon1.ConnectTo(nCon2);

                                    result = Result.Succeeded;
                                }
                                else
                                {
                                    result = Result.Cancelled;
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                // A failed move or connect also skips Commit, so the document is
                                // left as it was.
                                result = Result.Cancelled;
                                break;
                            }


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
                // Any unhandled error, including a short pick list, is reported as cancelled.
                result = Result.Cancelled;
            }



            return result;
        }


    }

    /// <summary>
    /// Limits picking to elements whose category name is one of twelve MEP names, from runs and
    /// fittings to equipment and fixtures.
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
        /// Rejects every reference, so element picks rest on AllowElement.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
