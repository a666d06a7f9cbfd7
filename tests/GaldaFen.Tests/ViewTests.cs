/*
 * Tests the view commands (LinkEID, RotateSB, OrientV and the ViewSelect window) against the
 * view.json model, a host with a link at x 10000. Each test feeds scripted picks and window steps
 * through Support.Load, runs a command by class name and checks its Result, the dialog text, the
 * clipboard, view geometry or the model's text dump. ViewScript builds the combined
 * picks-and-steps JSON, converts millimetres to the model's feet and compares points within a
 * small tolerance. Gather is a shared step list that collects one host element and one linked
 * element, which later steps then view, zoom, preview or select.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace GaldaFen.Tests
{
    /// <summary>Window steps written short: "form control action value", or "form close".</summary>
    internal static class ViewScript
    {
        /// <summary>
        /// Support.Steps returns a whole JSON object; dropping its opening brace lets the picks be
        /// put in front so both land in one object. The same splice is used inline where activeView
        /// or links are added.
        /// </summary>
        public static string PicksAndSteps(string picks, params string[] steps) => "{picks: " + picks + ", " + Support.Steps(steps).Substring(1);

        /// <summary>A point given in mm, in the stand-in's feet.</summary>
        public static XYZ Mm(double x, double y, double z) => new XYZ(x, y, z) / 304.8;

        /// <summary>
        /// Points count as equal when their distance is under 1e-6 feet, which absorbs rounding
        /// from the mm-to-feet division and the transforms.
        /// </summary>
        public static void Near(XYZ expected, XYZ actual) => Assert.True(expected.DistanceTo(actual) < 1e-6, expected + " expected, got " + actual);
    }

    public class ViewTests
    {
        // Host 103 (1000, 500, 0)-(1500, 1000, 800) and, in the link placed at x 10000, its 101 (0, 0, 0)-(1000, 500, 750).
        private static readonly string[] Gather =
        {
            "ViewSelect button9 click", "IDSel textBox1 text 103", "IDSel button1 click",
            "ViewSelect button9 click", "IDSel comboBox1 select Arch", "IDSel textBox1 text 101", "IDSel button1 click"
        };

        /// <summary>
        /// Windows Forms clipboard access needs an STA thread, so the read runs on one made for it
        /// and the caller waits on Join before returning the text.
        /// </summary>
        private static string Clipboard()
        {
            string text = null;
            Thread t = new Thread(() => text = System.Windows.Forms.Clipboard.GetText());
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            return text;
        }

        [Fact]
        public void ElementIdCopiesAndShowsTheIdInsideTheLink()
        {
            // A host element is no linked element: that click is not taken.
            var s = Support.Load("view.json", "{picks: [{element: 103}, {link: 40, element: 102}, 'esc']}");
            // The first pick, host element 103, is passed over and the second, linked element 102,
            // is the one reported and copied.
            var shown = Support.Shown(() => s.Run("GaldaFen.CR.LinkEID_F.LinkEID"), out var r);
            Assert.Equal(Result.Succeeded, r);
            Assert.Contains("TaskDialog \"Element ID\": 102", shown);
            Assert.Equal("102", Clipboard());
            // The next run gets only the remaining 'esc' pick, so it cancels and shows no dialog.
            shown = Support.Shown(() => s.Run("GaldaFen.CR.LinkEID_F.LinkEID"), out r);
            Assert.Equal(Result.Cancelled, r);
            Assert.DoesNotContain("TaskDialog", shown);
        }

        [Fact]
        public void RotateSBTurnsTheBoxXAxisToTheFacesPlanNormalAboutItsCentre()
        {
            // The box starts turned 30 degrees; the face looks -Y and up a little.
            var s = Support.Load("view.json", "{picks: [{element: 101}, {element: 101, normal: [0, -1, 0.5]}]}");
            var view = (View3D)s.El(30);
            var before = view.GetSectionBox();
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.CR.RotateSB_F.RotateSB"));
            var box = view.GetSectionBox();
            // The picked normal (0, -1, 0.5) is flattened to the plan direction (0, -1, 0), which
            // becomes the box's X axis while Z stays vertical.
            ViewScript.Near(new XYZ(0, -1, 0), box.Transform.BasisX);
            ViewScript.Near(XYZ.BasisZ, box.Transform.BasisZ);
            // The centre is compared in model coordinates and the size as Max - Min, so the box
            // turns in place without moving or resizing.
            ViewScript.Near(before.Transform.OfPoint((before.Min + before.Max) / 2), box.Transform.OfPoint((box.Min + box.Max) / 2));
            ViewScript.Near(before.Max - before.Min, box.Max - box.Min);
        }

        [Fact]
        public void RotateSBLeavesTheBoxForAFloorFaceAndOnEsc()
        {
            // The picks serve two runs: the first picks a face looking straight up and cancels,
            // the second cancels on Esc at its face pick; both must leave the model unchanged.
            var s = Support.Load("view.json", "{picks: [{element: 101}, {element: 101, normal: [0, 0, 1]}, {element: 101}, 'esc']}");
            var before = s.Model();
            Assert.Equal(Result.Cancelled, s.Run("GaldaFen.CR.RotateSB_F.RotateSB"));
            Assert.Equal(Result.Cancelled, s.Run("GaldaFen.CR.RotateSB_F.RotateSB"));
            Assert.Equal(before, s.Model());
        }

        [Fact]
        public void RotateSBAndOrientViewRefuseAnActiveViewThatIsNot3D()
        {
            // View 31 is made active and enough picks are supplied for both commands, so only the
            // 3D-view check can stop them.
            var s = Support.Load("view.json", "{activeView: 31, picks: [{element: 101}, {element: 101, normal: [1, 0, 0]}, {element: 101}, {element: 101, normal: [1, 0, 0]}]}");
            var before = s.Model();
            var shown = Support.Shown(() => s.Run("GaldaFen.CR.RotateSB_F.RotateSB"), out var r) + Support.Shown(() => s.Run("GaldaFen.CR.OrientV_F.OrientV"), out var r2);
            Assert.Equal(new[] { Result.Cancelled, Result.Cancelled }, new[] { r, r2 });
            Assert.Contains("TaskDialog \"Rotate SB\": Please Activate a 3D View", shown);
            Assert.Contains("TaskDialog \"Orient View\": Please Activate a 3D View", shown);
            Assert.Equal(before, s.Model());
        }

        [Fact]
        public void OrientViewLooksIntoTheFaceFromTheElementsBoxCentre()
        {
            // The eye comes from the first pick (103), the direction from the face of the second.
            var s = Support.Load("view.json", "{picks: [{element: 103}, {element: 101, normal: [0, -1, 0]}]}");
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.CR.OrientV_F.OrientV"));
            var o = ((View3D)s.El(30)).GetOrientation();
            // The eye is the centre of 103's box (1000, 500, 0)-(1500, 1000, 800): x (1000 + 1500)
            // / 2 = 1250, y 750, z 800 / 2 = 400 mm.
            ViewScript.Near(ViewScript.Mm(1250, 750, 400), o.EyePosition);
            // The view looks against the face normal: a face looking -Y gives a forward direction
            // of +Y.
            ViewScript.Near(new XYZ(0, 1, 0), o.ForwardDirection);
            ViewScript.Near(XYZ.BasisZ, o.UpDirection);
        }

        [Fact]
        public void OrientViewLooksDownOnAFloorFaceWithYUp()
        {
            var s = Support.Load("view.json", "{picks: [{element: 103}, {element: 103, normal: [0, 0, 1]}]}");
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.CR.OrientV_F.OrientV"));
            var o = ((View3D)s.El(30)).GetOrientation();
            // A face looking up gives a view looking straight down, where Z cannot be the up
            // direction, so Y is used.
            ViewScript.Near(new XYZ(0, 0, -1), o.ForwardDirection);
            ViewScript.Near(XYZ.BasisY, o.UpDirection);
        }

        [Fact]
        public void ViewerViewIn3DMakesANew3DViewBoxedAroundHostAndLinkElements()
        {
            // Choosing New 3D makes a fresh view, so the active view must be a new id besides view
            // 30, and both stay open.
            var s = Support.Load("view.json", Support.Steps(Gather.Concat(new[] { "ViewSelect comboBox3 select New 3D", "ViewSelect button4 click" }).ToArray()));
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.CR.ZoomSelection_F.ViewSelect"));
            var view = Assert.IsType<View3D>(s.Document.ActiveView);
            Assert.NotEqual(30, view.Id.IntegerValue);
            var box = view.GetSectionBox();
            // The box is the union of host 103 (1000, 500, 0)-(1500, 1000, 800) and linked 101
            // moved by the link's x 10000 to (10000, 0, 0)-(11000, 500, 750): min (1000, 0, 0),
            // max (11000, 1000, 800).
            ViewScript.Near(ViewScript.Mm(1000, 0, 0), box.Min);
            ViewScript.Near(ViewScript.Mm(11000, 1000, 800), box.Max);
            Assert.Contains("open views: 30, " + view.Id, s.Model());
        }

        [Fact]
        public void ViewerViewIn3DWithAnActiveViewThatIsNot3DFails()
        {
            var s = Support.Load("view.json", "{activeView: 31, " + Support.Steps(Gather.Concat(new[] { "ViewSelect comboBox3 select 3D", "ViewSelect button4 click" }).ToArray()).Substring(1));
            var before = s.Model();
            // The plain 3D choice needs a 3D active view; with view 31 it fails and the model text
            // must match the one before.
            Assert.Equal(Result.Failed, s.Run("GaldaFen.CR.ZoomSelection_F.ViewSelect"));
            Assert.Equal(before, s.Model());
        }

        [Fact]
        public void ViewerOpensTheChosenViewAndZoomsItToTheElements()
        {
            var s = Support.Load("view.json", Support.Steps(Gather.Concat(new[] { "ViewSelect comboBox3 select Floor Plan", "ViewSelect comboBox1 select Level 1", "ViewSelect button10 click", "ViewSelect button2 click" }).ToArray()));
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.CR.ZoomSelection_F.ViewSelect"));
            var model = s.Model();
            Assert.Contains("Active view: [31] \"Level 1\"", model);
            // The zoom box is the same union of the host and linked boxes as in the new 3D view
            // case.
            Assert.Contains("Zoom: view [31] (1000, 0, 0) - (11000, 1000, 800)", model);
        }

        [Fact]
        public void ViewerZoomsToTheHostBoxOfAnElementFilterSelectedInARotatedLink()
        {
            // The link is turned 90 degrees about its origin at x 10000: its desk (0, 0, 0)-(1000, 500, 750) lies at x 9500-10000, y 0-1000.
            var s = Support.Load("view.json", "{links: [{id: 40, typeId: 41, origin: [10000, 0, 0], angle: 90, document: {title: 'Arch', elements: [{id: 101, category: 'Furniture', box: [[0, 0, 0], [1000, 500, 750]]}]}}], " + Support.Steps(
                "ViewSelect button11 click", "Select comboBox1 select Arch", "Select comboBox2 select Furniture", "Select button1 click", "Select button3 click",
                "ViewSelect comboBox3 select 3D", "ViewSelect button2 click").Substring(1));
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.CR.ZoomSelection_F.ViewSelect"));
            // The zoom box is the rotated desk's box in host coordinates, not the link's own (0,
            // 0, 0)-(1000, 500, 750).
            Assert.Contains("Zoom: view [30] (9500, 0, 0) - (10000, 1000, 750)", s.Model());
        }

        [Fact]
        public void ViewerShowsIdsAndPreviewThenSelectsTheHostElementsOnly()
        {
            // One ID window per document and the preview must be open for their close steps; a
            // failing step ends the run before Select.
            var s = Support.Load("view.json", Support.Steps(Gather.Concat(new[] { "ViewSelect button6 click", "ID close", "ID close", "ViewSelect button5 click", "PreV close", "ViewSelect button12 click" }).ToArray()));
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.CR.ZoomSelection_F.ViewSelect"));
            // Only host element 103 is selected; the newline shows linked element 101 was left out
            // of the selection.
            Assert.Contains("Selection: 103\n", s.Model());
        }

        [Fact]
        public void ViewerClearEmptiesTheGatheringAndLocksWhatNeedsIt()
        {
            // Preview is locked only by the counter going back to 0: its click step must fail.
            var s = Support.Load("view.json", Support.Steps(Gather.Concat(new[] { "ViewSelect button1 click", "ViewSelect button5 click" }).ToArray()));
            var shown = Support.Shown(() => s.Run("GaldaFen.CR.ZoomSelection_F.ViewSelect"), out _);
            // The disabled Preview button makes its click step fail, and Support reports that
            // failure in the shown text.
            Assert.Contains("failed: button5 is disabled", shown);
            // IDS on the command class holds the gathered ids; Clear must leave it empty after the
            // run.
            Assert.Empty(GaldaFen.CR.ZoomSelection_F.ViewSelect.IDS);
        }
    }
}
