using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace GaldaFen.VALRALIN
{
    /// <summary>
    /// One parameter name of one kind, as RevCopy found it on the gathered elements. Type is 1
    /// (shared), 2 (built-in) or 3 (user-defined) for instance parameters and 4, 5 or 6 for type
    /// parameters. NParameterL holds that parameter once per element that has it, or once per
    /// type for 4 to 6. SetName is the name the lists show.
    /// </summary>
    public class DataEx
    {
        public int Type { get; set; }
        public StorageType ST { get; set; }
        public List<Parameter> NParameterL { get; set; }
        public string SetName { get; set; }

        /// <summary>
        /// Returns the parameter of El, or of El's type for Type 4 to 6, or null when it has
        /// none. Elements are matched by id and document, so the same id in a link is another
        /// element.
        /// </summary>
        public Parameter GetPar(Element El)
        {
            Element Own = El;
            if (Type > 3)
            {
                Own = El.Document.GetElement(El.GetTypeId());
            }
            if (Own == null)
            {
                return null;
            }
            return NParameterL.Where(x => x.Element.Id.IntegerValue == Own.Id.IntegerValue && x.Element.Document == Own.Document).FirstOrDefault();
        }
    }
}
