/*
 * Shows a modal task dialog about the add-in's author with three command links. It returns
 * Succeeded to Revit whether the dialog shows or an exception is thrown while building it.
 */
using System;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace GaldaFen
{
    [Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class ID : Autodesk.Revit.UI.IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Autodesk.Revit.UI.Result rs = Result.Succeeded;
            try
            {
                // Show returns only after the user dismisses the dialog or clicks a link. The
                // returned choice is discarded, so clicking a link does nothing beyond closing the
                // dialog.
                TaskDialog td = new TaskDialog("Created By")
                {
                    MainInstruction = "This Effort is just to help",
                    MainContent = "These group of addins were created while learning to create them. Also, they are very helpful for my work productivity and i use them on daily basis. So, I thougt why not to share them and I will learn more from the comments and I can update them. Moreover, I get more skilled while helping others, My Infos are Linked down there",
                    MainIcon = TaskDialogIcon.TaskDialogIconInformation
                };
                td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Linked In", "linkedin.com/in/example-author/");
                td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "E-Mail", "author@mail.example");
                td.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, "00000000000");
                td.Show();
                rs = Result.Succeeded;
            }
            catch (Exception)
            {
                // Because the exception is swallowed, the host never reports this command as
                // failed.
                rs = Result.Succeeded;
            }

            return rs;
        }
    }
}
