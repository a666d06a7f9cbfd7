/*
 * Lets the user drag a selection rectangle, limited by SelectionFilter to structural and building
 * elements. It then joins the geometry of every selected pair that is not yet joined and whose
 * enlarged bounding boxes overlap. All joins happen in one transaction, and a dialog reports how
 * many join calls succeeded. Pressing Esc during the pick returns Cancelled; any other exception
 * returns Failed with its message.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;


namespace GaldaFen.STR.JoinIntersect_F
{
    [TransactionAttribute(TransactionMode.Manual)]
    public class JoinIntersect : IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Document doc = uidoc.Document;
            Result res = Result.Succeeded;
            try
            {
                // The pick runs before the transaction is created, so cancelling it leaves the
                // document untouched.
                IList<Element> Sel = uidoc.Selection.PickElementsByRectangle(new SelectionFilter());
                // J counts only the joins whose JoinGeometry call returned without throwing.
                int J = 0;
                using(Transaction T1 = new Transaction(doc, "Join"))
                {
                    T1.Start();
                    for(int i = 0; i < Sel.Count; i++)
                    {
                        // Only element i's box is grown, by 0.01 internal units on each axis, so
                        // elements that merely touch still pass the overlap test. For example, a
                        // Min of (0,0,0) becomes (-0.01,-0.01,-0.01).
                        XYZ Min = Sel[i].get_BoundingBox(doc.ActiveView).Min - new XYZ(0.01, 0.01, 0.01);
                        XYZ Max = Sel[i].get_BoundingBox(doc.ActiveView).Max + new XYZ(0.01, 0.01, 0.01);
                        BoundingBoxIntersectsFilter BB = new BoundingBoxIntersectsFilter(new Outline(Min, Max));
                        for(int j = 0; j < Sel.Count; j++)
                        {
                            // Requiring j > i visits each unordered pair once, so 4 selected
                            // elements give exactly 6 tested pairs and no pair is joined twice.
                            if(j > i)
                            {
                                if( !JoinGeometryUtils.AreElementsJoined(doc, Sel[i], Sel[j]))
                                {
                                    if(BB.PassesFilter(Sel[j]))
                                    {
                                        // A join that Revit rejects throws here and is skipped
                                        // silently, leaving J unchanged and the remaining pairs
                                        // unaffected.
                                        try
                                        {
                                            // For two floors, the thinner one is passed as the
                                            // first argument to JoinGeometry. With thicknesses 0.5
                                            // and 0.3, Sel[j] goes first; on equal thickness,
                                            // Sel[i] does. Floors are matched by their displayed
                                            // category name text.
                                            if (Sel[i].Category.Name == "Floors" && Sel[j].Category.Name == "Floors")
                                            {
                                                double T2 = Sel[i].LookupParameter("Thickness").AsDouble();
                                                double T3 = Sel[j].LookupParameter("Thickness").AsDouble();
                                                if(T2 > T3)
                                                {
                                                    JoinGeometryUtils.JoinGeometry(doc, Sel[j], Sel[i]);
                                                    J++;
                                                }
                                                else
                                                {
                                                    JoinGeometryUtils.JoinGeometry(doc, Sel[i], Sel[j]);
                                                    J++;
                                                }
                                            }
                                            else
                                            {
                                                JoinGeometryUtils.JoinGeometry(doc, Sel[i], Sel[j]);
                                                J++;
                                            }
                                        }
                                        catch(Exception)
                                        {

                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Every successful join is committed together here, before the count dialog
                    // appears.
                    T1.Commit();
                    res = Result.Succeeded;
                    TaskDialog.Show("Joints", string.Format("Number of Joints Done is {0}", J));
                }
            }
            catch(Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                res = Result.Cancelled;
            }
            catch(Exception ex)
            {
                // Any other failure is reported by the host with its message.
                message = ex.Message;
                res = Result.Failed;
            }
            return res;
        }
    }
}
