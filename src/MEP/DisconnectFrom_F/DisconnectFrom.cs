/*
 * Breaks the connection between two picked MEP connectors without moving anything. Each pick
 * yields the connector closest to the click point, and the two are disconnected in one transaction
 * only if they are connected to each other. Connector lookup tries family instances first and
 * falls back to pipes and ducts, using distances rounded to two decimals. A pair that is not
 * connected, a failed pick or any error ends as cancelled with no change committed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaldaFen.MEP.DisconnectFrom_F
{
    [Transaction(TransactionMode.Manual)]
    public class DisconnectFrom : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Document doc = uidoc.Document;

            // Kept as succeeded only when the disconnect path completes; other paths overwrite it.
            Result result = Result.Succeeded;
            try
            {
                // Single pass, so that break leaves the command with the result already set.
                for (int i = 0; i < 1; i++)
                {
                    int picks = 0;
                    List<Connector> connectors = new List<Connector>();
                    // Each pick adds one connector; the loop stops after two, or earlier on a
                    // failed pick or lookup.
                    while (picks < 2)
                    {
                        try
                        {
                            Reference pick = uidoc.Selection.PickObject(ObjectType.Element, new MEPSelectionFilter());

                            XYZ point = pick.GlobalPoint;

                            Element selected = doc.GetElement(pick.ElementId);

                            try
                            {
                                // Fittings, accessories and equipment expose connectors through
                                // MEPModel; the cast throws for pipes and ducts, which fall
                                // through to the MEPCurve branch.
                                List<Connector> allConnectors = ((FamilyInstance)selected).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();

                                // Example: connector distances 2.004 and 1.996 from the click both
                                // round to 2.00, so they tie and the first in collection order is
                                // chosen.
                                double minp = allConnectors.Min(z => Math.Round(point.DistanceTo(z.Origin), 2));

                                Connector selectedConnector = allConnectors.Where(y => Math.Round(point.DistanceTo(y.Origin), 2) == minp).FirstOrDefault();

                                connectors.Add(selectedConnector);
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    // If this route also yields no connector, picking stops
                                    // without counting this pick.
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
                            // Escape during PickObject lands here, so a user abort is reported
                            // as cancelled.
                            result = Result.Cancelled;
                            break;
                        }
                    }

                    // These are read before the count check; a short list throws here and the
                    // outer catch reports cancelled.
                    Connector pipeConnector1 = connectors[0];
                    Connector pipeConnector2 = connectors[1];

                    // By this point the list holds exactly two connectors, since fewer would have
                    // thrown above and the loop never adds a third.
                    if (connectors.Count == 2)
                    {
                        using (Transaction trans = new Transaction(doc, "Disconnect From"))
                        {
                            trans.Start();
                            try
                            {
                                // Only connectors joined to each other are disconnected; otherwise
                                // the break skips Commit and the transaction is discarded.
                                if (pipeConnector1.IsConnectedTo(pipeConnector2))
                                {
                                    // Removes only the link, so both elements keep their
                                    // positions.
                                    pipeConnector1.DisconnectFrom(pipeConnector2);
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
                                // A failed disconnect also leaves the transaction uncommitted and
                                // reports cancelled.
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
    /// Admits elements whose category name is one of twelve MEP names, the same set the other
    /// commands use.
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
        /// Rejects every reference; only AllowElement decides what can be picked.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
