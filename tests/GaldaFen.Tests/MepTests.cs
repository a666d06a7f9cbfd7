/*
 * Tests for the MEP commands that join, unjoin, bridge, align, set loss coefficients on, and split
 * pipes and ducts. Each test loads mep.json with a script of picks (an element, optionally with a
 * clicked point, a rectangle, or esc) and sometimes window steps, and runs a command by its full
 * type name. The picks are consumed in order, even across several runs on one session, so a later
 * run continues where the previous one stopped. Results are checked through the command's Result,
 * the text that Report or Model returns, and element parameters, with lengths in millimetres
 * through Mm.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Xunit;

namespace GaldaFen.Tests
{
    public class MepTests
    {
        /// <summary>
        /// Picks the end of 101 at x = 3000 and then 102 near its start, which is offset by 500 in
        /// y.
        /// </summary>
        private const string TwoEnds = "{picks: [{element: 101, point: [3000, 0, 3000]}, {element: 102, point: [4000, 500, 3000]}]}";

        [Fact]
        public void ConnectToMovesTheSecondPartOntoTheFirstAndJoinsThem()
        {
            var s = Support.Load("mep.json", TwoEnds);
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.MEP.ConnectTo_F.ConnectTo"));
            var report = s.Report();
            // The second part's curve now starts at the first part's picked end, (3000, 0, 3000),
            // keeping its 3000 mm length.
            Assert.Contains("curve (3000, 0, 3000) - (6000, 0, 3000)", report);
            Assert.Contains("connector 1 End Round at (3000, 0, 3000) facing (1, 0, 0): joined to [102] connector 0", report);
        }

        [Fact]
        public void ConnectToLeavesPartsAlreadyJoinedAndEscAsTheyAre()
        {
            // The first run joins the pair. The second run picks the same, already joined ends and
            // is cancelled, and the third run gets esc.
            var s = Support.Load("mep.json", "{picks: [{element: 101, point: [3000, 0, 3000]}, {element: 102, point: [4000, 500, 3000]}, {element: 101, point: [3000, 0, 3000]}, {element: 102, point: [3000, 0, 3000]}, 'esc']}");
            s.Run("GaldaFen.MEP.ConnectTo_F.ConnectTo");
            var joined = s.Model();
            Assert.Equal(Result.Cancelled, s.Run("GaldaFen.MEP.ConnectTo_F.ConnectTo"));
            Assert.Equal(Result.Cancelled, s.Run("GaldaFen.MEP.ConnectTo_F.ConnectTo"));
            // Neither cancelled run may change the model the first run left.
            Assert.Equal(joined, s.Model());
        }

        [Fact]
        public void DisconnectFromBreaksTheJointAndRefusesUnjoinedParts()
        {
            var s = Support.Load("mep.json", "{picks: [{element: 101, point: [3000, 0, 3000]}, {element: 102, point: [4000, 500, 3000]}, {element: 101, point: [3000, 0, 3000]}, {element: 102, point: [3000, 0, 3000]}, {element: 101, point: [3000, 0, 3000]}, {element: 102, point: [3000, 0, 3000]}]}");
            s.Run("GaldaFen.MEP.ConnectTo_F.ConnectTo");
            // The second pair of picks breaks the joint the first run made.
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.MEP.DisconnectFrom_F.DisconnectFrom"));
            Assert.Contains("connector 1 End Round at (3000, 0, 3000) facing (1, 0, 0): free", s.Report());
            // Disconnecting leaves the moved curve where ConnectTo put it.
            Assert.Contains("curve (3000, 0, 3000) - (6000, 0, 3000)", s.Report());
            // The third pair picks ends that are no longer joined, so the command cancels.
            Assert.Equal(Result.Cancelled, s.Run("GaldaFen.MEP.DisconnectFrom_F.DisconnectFrom"));
        }

        [Fact]
        public void ConnectByLinesUpTheSecondEndAndBridgesWithTheTemplatesTypeAndLevel()
        {
            var s = Support.Load("mep.json", "{picks: [{element: 101, point: [3000, 0, 3000]}, {element: 102, point: [4000, 500, 3000]}, {element: 103}]}");
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.MEP.ConnectBy_F.ConnectPipes"));
            // 102 is shifted from y = 500 onto the axis of 101 at y = 0, while keeping its start
            // at x = 4000.
            Assert.Contains("curve (4000, 0, 3000) - (7000, 0, 3000)", s.Report());
            // mep.json elements go up to 108, so the only pipe with a higher id is the new bridge.
            var bridge = s.All<Pipe>().Single(p => p.Id.IntegerValue > 108);
            Assert.Equal(22, bridge.GetTypeId().IntegerValue);
            Assert.Equal(11, bridge.ReferenceLevel.Id.IntegerValue);
            // The bridge spans the gap from 101's end at x = 3000 to 102's start at x = 4000: 1000
            // mm.
            Assert.Equal(1000, bridge.Mm("Length"));
            var ends = bridge.ConnectorManager.Connectors.Cast<Connector>().ToList();
            // Each bridge end is joined to exactly one connector owned by another element, so both
            // sides are connected.
            Assert.All(ends, c => Assert.Single(c.AllRefs.Cast<Connector>().Where(r => r.Owner.Id != bridge.Id)));
        }

        [Fact]
        public void ConnectByWithATemplateThatIsNeitherPipeNorDuctUndoesTheMove()
        {
            var s = Support.Load("mep.json", "{picks: [{element: 101, point: [3000, 0, 3000]}, {element: 102, point: [4000, 500, 3000]}, {element: 108}]}");
            var before = s.Model();
            Assert.Equal(Result.Cancelled, s.Run("GaldaFen.MEP.ConnectBy_F.ConnectPipes"));
            // The line-up move of 102 happens before the template is checked, and a cancel must
            // roll it back too.
            Assert.Equal(before, s.Model());
        }

        [Fact]
        public void ConnectPipesMovesTheFirstPipeOntoTheSecondAndJoinsThem()
        {
            // The duct fitting is no pipe: the filter refuses that click. Each pipe is clicked near,
            // not on, the open end that is taken.
            var s = Support.Load("mep.json", "{picks: [{element: 105}, {element: 101, point: [2500, 0, 3000]}, {element: 102, point: [4500, 500, 3000]}]}");
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.MEP.ConnectPipes_F.ConnectPipes"));
            var report = s.Report();
            // 101 is moved so that its end lands on 102's start: the shift is (1000, 500, 0). Its
            // 3000 mm curve therefore runs from (1000, 500, 3000) to (4000, 500, 3000).
            Assert.Contains("curve (1000, 500, 3000) - (4000, 500, 3000)", report);
            Assert.Contains("connector 1 End Round at (4000, 500, 3000) facing (1, 0, 0): joined to [102] connector 0", report);
        }

        [Fact]
        public void MatchCurveGivesEachTargetTheSourcesLevelAndOffset()
        {
            // 101 is the source. 103, 107 and 104 are clicked as targets, and esc ends the loop.
            var s = Support.Load("mep.json", "{picks: [{element: 101}, {element: 103}, {element: 107}, {element: 104}, 'esc']}");
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.MEP.MatchCurve_F.MatchCurve"));
            foreach (var id in new[] { 103, 104 })
            {
                var curve = (MEPCurve)s.El(id);
                Assert.Equal(10, curve.ReferenceLevel.Id.IntegerValue);
                // LevelOffset is in feet, Revit's internal unit; multiplying by 304.8 gives
                // millimetres, so 3000 mm is about 9.84 feet.
                Assert.Equal(3000, System.Math.Round(curve.LevelOffset * 304.8, 1));
            }
        }

        [Fact]
        public void ChangeAshraeSetsTheLossCoefficientOfEachPickedDuctFitting()
        {
            var s = Support.Load("mep.json", "{steps: [{form: 'ASHForm', control: 'textBox1', action: 'text', value: '0.35'}, {form: 'ASHForm', control: 'button1', action: 'click'}], picks: [{element: 105}, {element: 104}, {element: 106}, 'esc']}");
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.MEP.ASH_F.ASH"));
            // Both picked duct fittings get 0.35, the value typed before button1.
            Assert.Equal(0.35, s.El(105).LookupParameter("Loss Coefficient").AsDouble());
            Assert.Equal(0.35, s.El(106).LookupParameter("Loss Coefficient").AsDouble());
        }

        [Fact]
        public void ChangeAshraeWithAnEmptyBoxChangesNothing()
        {
            var s = Support.Load("mep.json", "{steps: [{form: 'ASHForm', control: 'button1', action: 'click'}], picks: [{element: 105}, 'esc']}");
            Assert.Equal(Result.Cancelled, s.Run("GaldaFen.MEP.ASH_F.ASH"));
            // With nothing typed, the command cancels and the fitting keeps its 0.2.
            Assert.Equal(0.2, s.El(105).LookupParameter("Loss Coefficient").AsDouble());
        }
        /// <summary>
        /// Script fragment that chooses the Copper pipe type and presses Split.
        /// </summary>
        private const string SplitCopper = "{form: 'SplitByFormmini', control: 'PT', action: 'select', value: 'Copper'}, {form: 'SplitByFormmini', control: 'Split', action: 'click'}";

        [Fact]
        public void SplitterCutsPipesOfTheChosenTypeIntoPipeLengthsJoinedByUnions()
        {
            var s = Support.Load("mep.json", "{picks: [{rectangle: [103, 101]}], steps: [" + SplitCopper + ", {form: 'SplitByFormmini', control: 'Close', action: 'click'}]}");
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.MEP.Split_F.SplitByFormmini"));
            // The pieces of type 22 are 3000, 6000 and 6000 mm, together 15000 mm. They are sorted
            // because the order in which All returns pipes is not what is being tested.
            Assert.Equal(new[] { 3000.0, 6000, 6000 }, s.All<Pipe>().Where(p => p.GetTypeId().IntegerValue == 22).Select(p => p.Mm("Length")).OrderBy(x => x));
            // 101 lies inside the rectangle too but keeps its 3000 mm.
            Assert.Equal(3000, s.El(101).Mm("Length"));
            var unions = s.All<FamilyInstance>().Where(f => (f.MEPModel as MechanicalFitting)?.PartType == PartType.Union).ToList();
            Assert.Equal(2, unions.Count);
            // Three pieces need two unions, and every union connector must be joined to something.
            Assert.All(unions.SelectMany(u => u.MEPModel.ConnectorManager.Connectors.Cast<Connector>()), c => Assert.NotEmpty(c.AllRefs));
        }

        [Fact]
        public void SplitterMoveReSpacesTheUnionsOfASplitRunToANewPipeLength()
        {
            var s = Support.Load("mep.json", "{picks: [{rectangle: [103]}, {element: 103}], steps: [" + SplitCopper + ", {form: 'SplitByFormmini', control: 'TBPMAX', action: 'text', value: '5000'}, {form: 'SplitByFormmini', control: 'Move', action: 'click'}, {form: 'SplitByFormmini', control: 'Close', action: 'click'}]}");
            Assert.Equal(Result.Succeeded, s.Run("GaldaFen.MEP.Split_F.SplitByFormmini"));
            // After Move with 5000 in TBPMAX, the same 15000 mm run is re-spaced into three equal
            // pieces. This list is not sorted.
            Assert.Equal(new[] { 5000.0, 5000, 5000 }, s.All<Pipe>().Where(p => p.GetTypeId().IntegerValue == 22).Select(p => p.Mm("Length")));
        }

        [Fact]
        public void SplitterChangesNothingOnEscAnEmptyLengthBoxOrAPipeTypeWithoutUnion()
        {
            // Esc in Split's rectangle and in Move's pick; Split with the pipe length box emptied;
            // Split of a pipe whose type has no union, so its pieces could not be joined.
            var s = Support.Load("mep.json", "{types: [{id: 24, class: 'PipeType', name: 'PVC', family: 'Pipe Types'}], elements: [{id: 103, category: 'Pipes', type: 24, level: 11, curve: [[0, 2000, 5000], [15000, 2000, 5000]]}], "
                + ViewScript.PicksAndSteps("['esc', 'esc', {rectangle: [103]}, {rectangle: [103]}]", "SplitByFormmini Split click", "SplitByFormmini Move click",
                    "SplitByFormmini TBPMAX text ", "SplitByFormmini Split click", "SplitByFormmini TBPMAX text 6000", "SplitByFormmini Split click", "SplitByFormmini Close click").Substring(1));
            var before = s.Model();
            var shown = Support.Shown(() => s.Run("GaldaFen.MEP.Split_F.SplitByFormmini"), out _);
            // The emptied length box gives this warning instead of splitting.
            Assert.Contains("TaskDialog \"Warning\": Please Enter Pipe and Spool Lengths", shown);
            // Exactly one line reports an exception: the InvalidOperationException from the split
            // that cannot join its pieces.
            Assert.Single(shown.Split('\n'), l => l.Contains("threw"));
            Assert.Contains("A window's handler threw InvalidOperationException", shown);
            // None of the attempts may leave any change in the model.
            Assert.Equal(before, s.Model());
        }

        [Fact]
        public void SplitterLengthBoxesTakeDigitsOnly()
        {
            // The KeyPress handler shared by the length boxes, fetched by reflection so that it
            // can be called directly.
            var handler = typeof(GaldaFen.MEP.Split_F.SplitByFormmini).GetMethod("textboxNumberic_KeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            using (var form = new GaldaFen.MEP.Split_F.SplitByFormmini())
            {
                foreach (var key in new[] { '7', '\b', 'a', '.', '-' })
                {
                    var press = new System.Windows.Forms.KeyPressEventArgs(key);
                    handler.Invoke(form, new object[] { null, press });
                    // Digits and backspace pass with Handled false. 'a', '.' and '-' are all
                    // swallowed.
                    Assert.Equal(!char.IsDigit(key) && key != '\b', press.Handled);
                }
            }
        }
    }
}
