/*
 * Each test loads view.json with scripted window steps, and for the viewer also scripted picks,
 * runs one command class by its full name, and then checks the static IDS list that the class
 * leaves behind.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Xunit;
using static GaldaFen.Tests.ViewScript;

namespace GaldaFen.Tests
{
    /// <summary>Each owner gathers host and link elements through the shared windows of CR/ZoomSelection_F.</summary>
    public class SelectionTests
    {
        /// <summary>
        /// Writes each element as its document's title and its id, joined in list order, so one
        /// string checks both the document and the element.
        /// </summary>
        private static string Ids(List<Element> ids) => string.Join(", ", ids.Select(e => e.Document.Title + ":" + e.Id));

        [Fact]
        public void CopyParametersFilterSelectAddsAndRemovesByDocumentAndCategory()
        {
            // Host 101, 102 are walls and 103 furniture; in the link "Arch", 101 is furniture.
            var s = Support.Load("view.json", Support.Steps("CopyP button1 click",
                "Select comboBox2 select Walls", "Select button1 click", "Select comboBox2 select Furniture", "Select button1 click",
                "Select comboBox1 select Arch", "Select comboBox2 select Furniture", "Select button1 click",
                "Select comboBox1 select Host", "Select comboBox2 select Walls", "Select button2 click",
                "Select button3 click", "CopyP button2 click"));
            s.Run("GaldaFen.VALRALIN.CopyP_F.CopyP");
            // The expected list is what remains after the host walls 101 and 102 are added and
            // then removed again.
            Assert.Equal("Host:103, Arch:101", Ids(GaldaFen.VALRALIN.CopyP_F.CopyP.IDS));
        }

        [Fact]
        public void ExtractDataIdSelectTakesTheIdsOfTheChosenDocumentAndSkipsBadOnes()
        {
            // "x" is no number; 103 is no element of the link.
            var s = Support.Load("view.json", Support.Steps("BOQForm button9 click", "IDSel textBox1 text 103;x", "IDSel button1 click",
                "BOQForm button9 click", "IDSel comboBox1 select Arch", "IDSel textBox1 text 101;103", "IDSel button1 click", "BOQForm Close click"));
            s.Run("GaldaFen.VALRALIN.Extr_F.BOQForm");
            // Order matters: the host id comes from the first IDSel round, and the Arch id from
            // the second.
            Assert.Equal("Host:103, Arch:101", Ids(GaldaFen.VALRALIN.Extr_F.BOQForm.IDS));
        }

        [Fact]
        public void ViewerPickSelectTakesPicksOfTheCategoryAndLinkedPicks()
        {
            // The wall 101 is not of the chosen category: that click is not taken.
            var s = Support.Load("view.json", PicksAndSteps("[{element: 101}, {element: 103}, 'esc', {link: 40, element: 101}, 'esc']",
                "ViewSelect button8 click", "PSelect checkBox1 check", "PSelect comboBox1 select Furniture", "PSelect button3 click",
                "ViewSelect button8 click", "PSelect button1 click", "ViewSelect button3 click"));
            s.Run("GaldaFen.CR.ZoomSelection_F.ViewSelect");
            // The filter refuses pick 101, so PickObject skips it and takes 103. Each 'esc' throws
            // OperationCanceledException, which ends that round. The linked pick resolves link
            // 40's element 101.
            Assert.Equal("Host:103, Arch:101", Ids(GaldaFen.CR.ZoomSelection_F.ViewSelect.IDS));
        }
    }
}
