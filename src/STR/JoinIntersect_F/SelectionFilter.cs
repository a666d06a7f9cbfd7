/*
 * Accepts only elements whose category display name is one of seven names (walls, floors,
 * ceilings, columns, structural columns, structural foundations, structural framing).
 * AllowReference rejects every reference, so faces and edges can't be picked.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace GaldaFen.STR.JoinIntersect_F
{
    public class SelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            if(elem.Category.Name == "Walls" || elem.Category.Name == "Floors" || elem.Category.Name == "Ceilings" ||
                elem.Category.Name == "Columns" || elem.Category.Name == "Structural Columns" || elem.Category.Name == "Structural Foundations" || elem.Category.Name == "Structural Framing")
            {
                return true;
            }
            return false;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
