using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;

namespace GaldaFen.CR.LinkEID_F
{
    /// <summary>
    /// Copies the id of one picked linked element, its id inside the link's own document, to the
    /// clipboard and shows it.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class LinkEID : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Result rs = Result.Succeeded;
            try
            {
                Reference pickedRef = uidoc.Selection.PickObject(ObjectType.LinkedElement, "Select Linked Element to Copy its ID");
                // ElementId would be the link instance's id; LinkedElementId is the element's id in
                // the linked document.
                string id = pickedRef.LinkedElementId.IntegerValue.ToString();
                System.Windows.Forms.Clipboard.SetText(id);
                TaskDialog.Show("Element ID", id);
                rs = Result.Succeeded;
            }
            catch (Exception)
            {
                // Esc during the pick ends here with nothing copied.
                rs = Result.Cancelled;
            }
            return rs;
        }
    }
}
