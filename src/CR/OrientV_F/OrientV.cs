using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;

namespace GaldaFen.CR.OrientV_F
{
    /// <summary>
    /// Turns the active 3D view to look straight at the picked face, from the centre of the picked
    /// element's box.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class OrientV : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Document doc = uidoc.Document;
            Result rs = Result.Succeeded;
            View3D view = doc.ActiveView as View3D;
            if (view == null)
            {
                TaskDialog.Show("Orient View", "Please Activate a 3D View");
                return Result.Cancelled;
            }
            try
            {
                Reference elRef = uidoc.Selection.PickObject(ObjectType.Element, "Select Element");
                Reference faceRef = uidoc.Selection.PickObject(ObjectType.Face, "Select Face of Required Direction");
                Element element = doc.GetElement(elRef.ElementId);
                PlanarFace face = doc.GetElement(faceRef.ElementId).GetGeometryObjectFromReference(faceRef) as PlanarFace;
                BoundingBoxXYZ bb = element.get_BoundingBox(null);
                XYZ eye = (bb.Min + bb.Max) * 0.5;
                // The view looks into the face, against its normal.
                XYZ forward = face.FaceNormal.Normalize().Negate();
                XYZ up;
                if (forward.CrossProduct(XYZ.BasisZ).GetLength() < 1e-9)
                {
                    // A horizontal face is seen from above or below, with Y up on screen.
                    up = XYZ.BasisY;
                }
                else
                {
                    // Up must be square to forward: Z for a vertical face, Z tilted back for a
                    // sloped one.
                    up = forward.CrossProduct(XYZ.BasisZ).CrossProduct(forward).Normalize();
                }
                using (Transaction newtrans = new Transaction(doc, "Orient View"))
                {
                    newtrans.Start();
                    view.SetOrientation(new ViewOrientation3D(eye, up, forward));
                    newtrans.Commit();
                }
                rs = Result.Succeeded;
            }
            catch (Exception)
            {
                // Esc during either pick, or a face that is not planar, ends here with the view
                // unchanged.
                rs = Result.Cancelled;
            }
            return rs;
        }
    }
}
