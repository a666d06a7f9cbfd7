/*
 * Joins the open ends of two pipes. The user picks two pipes, and for each one the unused end
 * nearest the click is resolved to a connector. The first pipe is then moved so its end sits on
 * the second pipe's end, and the two connectors are connected. The connectors list links picking
 * to the transaction and is indexed in pick order. Success is reported only when the connection is
 * made: an already joined pair or a failed connect gives failed, and an aborted pick gives
 * cancelled.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaldaFen.MEP.ConnectPipes_F
{
    [Transaction(TransactionMode.Manual)]
    public class ConnectPipes : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Document doc = uidoc.Document;

            // Starts as cancelled; only a completed connection below changes it to succeeded.
            Result result = Result.Cancelled;

            try
            {
                // Single pass, so that break can exit straight to return.
                for (int i = 0; i < 1; i++)
                {
                    int picks = 0;
                    List<Connector> connectors = new List<Connector>();
                    // Two pipe picks are needed, and the filter below admits nothing else.
                    while (picks < 2)
                    {
                        try
                        {
                            Reference pick = uidoc.Selection.PickObject(ObjectType.Element, new MEPSelectionFilter());

                            // The unused end connector nearest the click point is taken; a pipe
                            // with no open end gives null and the pick fails. From that end, the
                            // linked MasterSurface connector is looked up again on the same pipe
                            // by its Id.
                            connectors.Add(((Pipe)doc.GetElement(pick.ElementId)).ConnectorManager.Lookup(((Pipe)doc.GetElement(pick.ElementId))
                                    .ConnectorManager.UnusedConnectors.Cast<Connector>().OrderBy(x => x.Origin.DistanceTo(pick.GlobalPoint)).FirstOrDefault().AllRefs.Cast<Connector>().Where(x => x.ConnectorType == ConnectorType.MasterSurface).FirstOrDefault().Id));


                            // Counted only after the connector was found. If the nearest open end
                            // has no MasterSurface reference, reading Id on the null match throws
                            // and picking stops here.
                            picks++;
                        }
                        catch (Exception)
                        {
                            result = Result.Cancelled;
                            break;
                        }
                    }

                    // These are read before the count check; a short list throws here and the
                    // outer catch gives cancelled.
                    Connector pipeConnector1 = connectors[0];
                    Connector pipeConnector2 = connectors[1];

                    XYZ p1 = pipeConnector1.Origin;
                    XYZ p2 = pipeConnector2.Origin;

                    if (connectors.Count == 2)
                    {
                        // Translation from the first connector to the second; it is applied to the
                        // first pipe, so its end lands on the second pipe's end.
                        XYZ t = p2 - p1;

                        // The first pick's pipe, found through its connector's owner, is the one
                        // that moves.
                        Element el = doc.GetElement(connectors[0].Owner.Id);

                        using (Transaction trans = new Transaction(doc, "Connect To"))
                        {
                            trans.Start();
                            try
                            {
                                // Ends that are already joined are left alone and reported as
                                // failed; the break skips Commit, so the transaction is discarded.
                                if (!pipeConnector1.IsConnectedTo(pipeConnector2))
                                {
                                    // Example: p1 (0,0,0) and p2 (5,2,0) give t = (5,2,0), which
                                    // puts the first pipe's end on (5,2,0).
                                    ElementTransformUtils.MoveElement(doc, el.Id, t);

                                    pipeConnector1.ConnectTo(pipeConnector2);

                                    result = Result.Succeeded;
                                }
                                else
                                {
                                    result = Result.Failed;
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                // A move or connect error leaves the transaction uncommitted and
                                // reports failed.
                                result = Result.Failed;
                                break;
                            }


                            trans.Commit();
                        }
                    }
                    else
                    {
                        result = Result.Failed;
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
    /// Admits only elements whose category name is Pipes, which matches the Pipe casts above.
    /// </summary>
    public class MEPSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            var c = elem.Category.Name;
            if (c == "Pipes")
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Rejects every reference; only AllowElement decides.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
