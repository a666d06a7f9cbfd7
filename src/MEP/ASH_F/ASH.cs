using System;
using System.Globalization;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;

namespace GaldaFen.MEP.ASH_F
{
    /// <summary>
    /// Asks for a new ASHRAE loss coefficient, then sets it as the "Loss Coefficient" of each duct
    /// fitting picked, until Esc.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ASH : IExternalCommand
    {
        public class DFSelectionFilter : ISelectionFilter
        {
            public bool AllowElement(Element elem)
            {
                // Only duct fittings pass, compared by English category name.
                if (elem.Category.Name == "Duct Fittings")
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
            double coef;
            using (ASHForm form = new ASHForm())
            {
                // Closing the dialog, Cancel, an empty box or a lone '.' end the command with
                // nothing changed. The box only takes '.' as decimal point, so it is parsed with
                // the invariant culture.
                if (form.ShowDialog() != DialogResult.OK || !double.TryParse(form.Coefficient, NumberStyles.Float, CultureInfo.InvariantCulture, out coef))
                {
                    return Result.Cancelled;
                }
            }
            // The loop has no normal exit. It ends when a pick throws, as when the user presses
            // Esc, and then returns Succeeded.
            while (true)
            {
                try
                {
                    Reference pickedElRef = uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, new DFSelectionFilter(), "Select Duct Fitting(s) to Change Ashrae Coefficient then Press (Esc)");
                    Element pickedEl = doc.GetElement(pickedElRef.ElementId);
                    // Each pick commits its own transaction, so earlier changes stay after the
                    // loop ends.
                    using (Transaction newtrans = new Transaction(doc, "Change Ashrae"))
                    {
                        newtrans.Start();
                        try
                        {
                            pickedEl.LookupParameter("Loss Coefficient").Set(coef);
                            rs = Result.Succeeded;
                        }
                        catch (Exception)
                        {
                            // A fitting without the parameter is left as it was.
                            rs = Result.Failed;
                        }
                        newtrans.Commit();
                    }
                }
                catch (Exception)
                {
                    rs = Result.Succeeded;
                    break;
                }
            }
            return rs;
        }
    }
}
