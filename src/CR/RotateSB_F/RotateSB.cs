using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;

namespace GaldaFen.CR.RotateSB_F
{
    /// <summary>
    /// Turns the active 3D view's section box about the vertical axis through its centre, until
    /// its X axis points the way the picked face looks.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class RotateSB : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Document doc = uidoc.Document;
            Result rs = Result.Succeeded;
            View3D view = doc.ActiveView as View3D;
            if (view == null)
            {
                TaskDialog.Show("Rotate SB", "Please Activate a 3D View");
                return Result.Cancelled;
            }
            try
            {
                // The element pick is a step for the user only; the face pick gives the
                // direction.
                uidoc.Selection.PickObject(ObjectType.Element, "Select Element");
                Reference faceRef = uidoc.Selection.PickObject(ObjectType.Face, "Select Face of Required Direction");
                PlanarFace face = doc.GetElement(faceRef.ElementId).GetGeometryObjectFromReference(faceRef) as PlanarFace;
                // Only the plan direction of the face counts. A floor or ceiling face has none, so
                // the box is left as it was.
                XYZ dir = new XYZ(face.FaceNormal.X, face.FaceNormal.Y, 0);
                if (dir.GetLength() < 1e-9)
                {
                    return Result.Cancelled;
                }
                dir = dir.Normalize();
                BoundingBoxXYZ box = view.GetSectionBox();
                XYZ centre = box.Transform.OfPoint((box.Min + box.Max) * 0.5);
                XYZ basisX = box.Transform.BasisX;
                // AngleTo is unsigned (0 to pi); the Z of the cross product gives the turn's
                // sense. For example, BasisX (1,0,0) to dir (0,1,0) is +pi/2, to (0,-1,0) -pi/2.
                double angle = basisX.AngleTo(dir);
                if (basisX.CrossProduct(dir).Z < 0)
                {
                    angle = -angle;
                }
                using (Transaction newtrans = new Transaction(doc, "Rotate SB"))
                {
                    newtrans.Start();
                    box.Transform = Transform.CreateRotationAtPoint(XYZ.BasisZ, angle, centre).Multiply(box.Transform);
                    view.SetSectionBox(box);
                    newtrans.Commit();
                }
                rs = Result.Succeeded;
            }
            catch (Exception)
            {
                // Esc during either pick, or a face that is not planar, ends here with the box
                // unchanged.
                rs = Result.Cancelled;
            }
            return rs;
        }
    }
}
