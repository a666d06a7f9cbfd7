/*
 * Copies the reference level and level offset of one picked duct or pipe onto any number of
 * further picked ducts or pipes. The source values are read once. Each later pick is then changed
 * in its own transaction, so every target becomes a separate undo step, and changes already
 * committed stay when the loop ends. Pressing Esc, or any other exception thrown while picking or
 * setting up a target, ends the loop.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;

namespace GaldaFen.MEP.MatchCurve_F
{
    [Transaction(TransactionMode.Manual)]
    public class MatchCurve : IExternalCommand
    {
        /// <summary>
        /// Lets the pick stop only on elements whose category name is Ducts or Pipes; the casts to
        /// MEPCurve below rely on this.
        /// </summary>
        public class DSelectionFilter : ISelectionFilter
        {
            public bool AllowElement(Element elem)
            {
                if ((elem.Category.Name == "Ducts" || elem.Category.Name == "Pipes"))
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
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Document doc = uidoc.Document;
            Result rs = Result.Succeeded;
            try
            {
                Reference pickedEl1Ref = uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, new DSelectionFilter(), "Select Curve to Aquire Level & Offset From");
                MEPCurve pickedEl1 = (MEPCurve)doc.GetElement(pickedEl1Ref.ElementId);
                // Level and offset are read once before the loop, so every target gets the values
                // the source had at this moment.
                Level lvl = pickedEl1.ReferenceLevel;
                double offst = pickedEl1.LevelOffset;
                while (true)
                {
                    try
                    {
                        Reference pickedEl2Ref = uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, new DSelectionFilter(), "Select Curve(s) to Change Level & Offset then Press (Esc)");
                        MEPCurve pickedEl2 = (MEPCurve)doc.GetElement(pickedEl2Ref.ElementId);
                        // One transaction per target: it is committed even when a setter throws,
                        // and the loop then goes on to the next pick.
                        using (Transaction newtrans = new Transaction(doc, "Match Curve"))
                        {
                            newtrans.Start();
                            try
                            {
                                pickedEl2.ReferenceLevel = lvl;
                                pickedEl2.LevelOffset = offst;
                                rs = Result.Succeeded;
                            }
                            catch (Exception)
                            {
                                rs = Result.Failed;
                            }
                            newtrans.Commit();
                        }
                    }
                    catch (Exception)
                    {
                        // Esc makes PickObject throw, and the exception lands here; this is the
                        // only way out of the loop.
                        rs = Result.Succeeded;
                        break;

                    }
                }
            }
            catch (Exception)
            {
                // Reached when the first pick is cancelled or reading the source fails; nothing
                // has been changed at that point.
                rs = Result.Succeeded;
            }
            return rs;
        }
    }
}
