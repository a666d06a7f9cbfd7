/*
 * Tests that drive the data commands through scripted window steps: Copy Parameters, Revit Excel,
 * Extract Data, the link-aware selection windows, and the parameter sorting they all share. Each
 * test loads data.json with Support.Load, optionally with a script of clicks, typed text and
 * selections. It runs a command by its full type name and then checks one of three things: the
 * text Support.Shown captured, the element parameters read back through Session.El, or the .xlsx
 * the command wrote (read with EPPlus). Where a test must call the window's handlers itself, it
 * does so on its own STA thread through Sta and reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Autodesk.Revit.DB;
using GaldaFen.VALRALIN;
using GaldaFen.VALRALIN.RtoE_F;
using OfficeOpenXml;
using RevitHost;
using Xunit;

namespace GaldaFen.Tests
{
    /// <summary>Copy Parameters, Revit Excel, Extract Data and the Load Data they share.</summary>
    public class DataTests : IDisposable
    {
        // The .xlsx files go to the Personal folder, as the code builds its path ($HOME under
        // Mono, which reads HOME once, so it cannot be moved here): none before, none left after.
        private static readonly string Personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        private static readonly string Sch = Personal + "/SCH#Data#Wall Schedule#.xlsx";
        private static readonly string Boq = Personal + "/BOQ#Data#.xlsx";

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so calling Dispose
        /// here clears any workbook left by an earlier run before the test starts. File.Delete does
        /// not throw when the file is absent, so both calls are harmless when nothing was written.
        /// </summary>
        public DataTests() => Dispose();

        public void Dispose()
        {
            File.Delete(Sch);
            File.Delete(Boq);
        }

        /// <summary>
        /// Builds the common opening script: open the id picker with button5, type the
        /// semicolon-separated ids, confirm, then press Load so the gathered elements fill the
        /// parameter lists. The test's own steps are appended after these four.
        /// </summary>
        private static string[] Gather(string ids, params string[] then) => new[] { "CopyP button5 click", "IDSel textBox1 text " + ids, "IDSel button1 click", "CopyP Load click" }.Concat(then).ToArray();

        /// <summary>
        /// Windows Forms windows are created and driven here on a single-threaded apartment thread.
        /// Any exception is captured on that thread and rethrown on the test thread, wrapped with
        /// the inner exception's full text so its stack trace appears in the test failure.
        /// </summary>
        private static void Sta(Action action)
        {
            Exception error = null;
            Thread thread = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                throw new Exception("On the STA thread: " + error, error);
            }
        }

        /// <summary>
        /// Returns every cell's displayed Text, row by row, over the used range that Dimension
        /// reports. The assertions can therefore check both the header row and the exact row count.
        /// </summary>
        private static List<string[]> Rows(string file)
        {
            using (ExcelPackage package = new ExcelPackage(new FileInfo(file)))
            {
                ExcelWorksheet ws = package.Workbook.Worksheets[1];
                return Enumerable.Range(1, ws.Dimension.End.Row).Select(r => Enumerable.Range(1, ws.Dimension.End.Column).Select(c => ws.Cells[r, c].Text).ToArray()).ToList();
            }
        }

        /// <summary>
        /// Reads a named parameter of an element as a string, for checking what a command wrote.
        /// </summary>
        private static string Text(Session s, int id, string name) => s.El(id).LookupParameter(name).AsString();

        [Fact]
        public void CopyParametersCopiesTheSourceTextIntoTheTargetOfEveryGatheredElement()
        {
            // 103, a door, has a Mark but no Comments: it keeps its Mark.
            var s = Support.Load("data.json", Support.Steps(Gather("101;102;103", "CopyP IP check", "CopyP UserD check", "CopyP PType click", "CopyP PType select Comments",
                    "CopyP IP1 check", "CopyP BuiltIn1 check", "CopyP PType1 click", "CopyP PType1 select Mark",
                    "CopyP Copy click", "CopyP button2 click")));
            // The captured window output must carry no failure or exception text before the Marks
            // are checked.
            var output = Support.Shown(() => s.Run("GaldaFen.VALRALIN.CopyP_F.CopyP"), out _);
            Assert.DoesNotContain("fail", output);
            Assert.DoesNotContain("threw", output);
            // The source is Comments (the unsuffixed IP/UserD/PType controls) and the target is
            // Mark (the controls ending in 1). The walls' Comments "north" and "south" therefore
            // replace their Marks, while 103 is left unchanged.
            Assert.Equal(new[] { "north", "south", "D1" }, new[] { 101, 102, 103 }.Select(id => Text(s, id, "Mark")));
        }

        [Fact]
        public void CopyParametersWritesATypedValueSkipsElementsWithoutTheTargetAndOffersNoReadOnlyTarget()
        {
            // "x" is no id; 103 has no type, so no type parameter: it is gathered but skipped.
            var s = Support.Load("data.json", Support.Steps(Gather("101;x;103", "CopyP textBox1 text X-7", "CopyP TP1 check", "CopyP UserD1 check",
                    "CopyP PType1 click", "CopyP PType1 select Type Note", "CopyP Copy click",
                    "CopyP IP1 check", "CopyP PType1 click", "CopyP PType1 select Phase")));
            var output = Support.Shown(() => s.Run("GaldaFen.VALRALIN.CopyP_F.CopyP"), out _);
            Assert.DoesNotContain("threw", output);
            // After the copy, switching the target to instance parameters must not list the
            // read-only Phase, so selecting it is reported as a missing item rather than applied.
            Assert.Contains("PType1 has no item \"Phase\"", output);
            // Element 20 is the type shared by the walls, so the typed text lands once on that
            // type.
            Assert.Equal("X-7", Text(s, 20, "Type Note"));
        }

        [Fact]
        public void CopyParametersWithNoTargetChosenWritesNothing()
        {
            // Checking IP1 empties the target list; the last Set Values has no target.
            string[] steps = Gather("101;102;103", "CopyP textBox1 text X-7", "CopyP TP1 check", "CopyP UserD1 check",
                "CopyP PType1 click", "CopyP PType1 select Type Note", "CopyP Copy click", "CopyP IP1 check", "CopyP textBox1 text Y-8");
            // The same script is run twice, and the second run adds one more Copy click after IP1
            // has emptied the target list. Equal reports show that this extra click wrote nothing,
            // not even Y-8.
            var once = Support.Load("data.json", Support.Steps(steps));
            once.Run("GaldaFen.VALRALIN.CopyP_F.CopyP");
            var again = Support.Load("data.json", Support.Steps(steps.Concat(new[] { "CopyP Copy click" }).ToArray()));
            Assert.DoesNotContain("threw", Support.Shown(() => again.Run("GaldaFen.VALRALIN.CopyP_F.CopyP"), out _));
            Assert.Equal(once.Report(), again.Report());
        }

        [Fact]
        public void RevitExcelWritesTheActiveScheduleToAnXlsx()
        {
            // Drops the leading brace of the step script so that activeView 40, the wall schedule,
            // can be spliced into the same JSON object.
            var s = Support.Load("data.json", "{activeView: 40, " + Support.Steps("RtoE GetD click", "RtoE TEX click", "RtoE button2 click").Substring(1));
            var output = Support.Shown(() => s.Run("GaldaFen.VALRALIN.RtoE_F.RtoE"), out _);
            Assert.DoesNotContain("fail", output);
            var rows = Rows(Sch);
            // The header row follows the schedule's columns, and each row after it is one wall, in
            // schedule order.
            Assert.Equal(new[] { "Mark", "Comments", "Phase", "Wall Width" }, rows[0]);
            Assert.Equal(new[] { "A1", "north", "New", "200" }, rows[1]);
            Assert.Equal(new[] { "A2", "south", "New", "300" }, rows[2]);
            Assert.Equal(3, rows.Count);
        }

        [Fact]
        public void RevitExcelReadsTheEditedFileBackAndWritesTheWritableTextParameters()
        {
            var s = Support.Load("data.json", "{activeView: 40}");
            Sta(() =>
            {
                // As the window does: Get Revit Data, Data To Excel, the program's exit, Data To Revit.
                var form = new RtoE(s.CommandData);
                // Reading Handle creates the window's native handle, which Control.Invoke needs
                // when F_Changed runs.
                _ = form.Handle; // F_Changed goes through Invoke
                // Calls a handler by name with the form as sender. Public is included in the flags
                // because F_Changed is public while the click handlers are not.
                Action<string> click = name => typeof(RtoE).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(form, new object[] { form, EventArgs.Empty });
                click("GetD_Click");
                click("TEX_Click");
                using (var package = new ExcelPackage(new FileInfo(Sch)))
                {
                    var ws = package.Workbook.Worksheets[1];
                    // B2 is Comments of 101, C2 is Phase of 101 and A3 is Mark of 102, following
                    // the header and row order checked in the schedule export test.
                    ws.Cells["B2"].Value = "east";
                    ws.Cells["C2"].Value = "Old";
                    ws.Cells["A3"].Value = "A9";
                    package.Save();
                }
                click("F_Changed");
                click("TR_Click");
                form.Dispose();
            });
            // The edited Comments and Mark are written back. Phase keeps New even though the cell
            // was set to Old, and untouched cells such as 102's Comments keep their values.
            Assert.Equal("east", Text(s, 101, "Comments"));
            Assert.Equal("A9", Text(s, 102, "Mark"));
            Assert.Equal("New", Text(s, 101, "Phase"));
            Assert.Equal("south", Text(s, 102, "Comments"));
            // Reading the file back also deletes the workbook.
            Assert.False(File.Exists(Sch));
        }

        [Fact]
        public void RevitExcelExportsOwnSharedValuesColumnsWithNoParameterTypelessElementsAndEmptySchedules()
        {
            // 101 carries the shared Tag itself; no row gives "Count" a parameter; 103 has no type.
            string steps = Support.Steps("RtoE GetD click", "RtoE TEX click", "RtoE button2 click").Substring(1);
            // These elements and views replace those in data.json. 101 is given its own shared Tag
            // T1, the Count column points at parameter -1 so no row has a value for it, and 103
            // has no type.
            var s = Support.Load("data.json", "{activeView: 40, elements: [{id: 101, category: 'Walls', type: 20, params: [{name: 'Tag', value: 'T1', kind: 'shared'}]}, {id: 103, category: 'Doors'}], "
                + "views: [{id: 40, name: 'Wall Schedule', viewType: 'Schedule', columns: ['Tag', {heading: 'Count', param: -1}], rows: [101, 103]}], " + steps);
            Assert.DoesNotContain("threw", Support.Shown(() => s.Run("GaldaFen.VALRALIN.RtoE_F.RtoE"), out _));
            // A missing parameter yields an empty cell rather than an error: row 101 gives T1 and
            // an empty Count, and row 103 is empty in both columns.
            Assert.Equal(new[] { new[] { "Tag", "Count" }, new[] { "T1", "" }, new[] { "", "" } }, Rows(Sch));
            var empty = Support.Load("data.json", "{activeView: 40, views: [{id: 40, name: 'Wall Schedule', viewType: 'Schedule', columns: ['Mark'], rows: []}], " + steps);
            Assert.DoesNotContain("threw", Support.Shown(() => empty.Run("GaldaFen.VALRALIN.RtoE_F.RtoE"), out _));
            // A schedule with no rows still produces the header row alone.
            Assert.Equal(new[] { new[] { "Mark" } }, Rows(Sch));
        }

        [Fact]
        public void RevitExcelClosedBeforeTheSpreadsheetProgramIgnoresItsExit()
        {
            var s = Support.Load("data.json", "{activeView: 40}");
            RtoE form = null;
            Sta(() =>
            {
                form = new RtoE(s.CommandData);
                _ = form.Handle;
                typeof(RtoE).GetMethod("GetD_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
                typeof(RtoE).GetMethod("TEX_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
                form.Dispose();
            });
            // The program exits after the window closed: its Exited comes on a worker thread.
            form.F_Changed(null, EventArgs.Empty);
        }

        [Theory]
        [InlineData("CopyP button1", "GaldaFen.VALRALIN.CopyP_F.CopyP")]
        [InlineData("BOQForm button2", "GaldaFen.VALRALIN.Extr_F.BOQForm")]
        [InlineData("ViewSelect button11", "GaldaFen.CR.ZoomSelection_F.ViewSelect")]
        public void FilterSelectTakesTheLoadedLinkWhenAnUnloadedOneComesFirstWithTheSameTitleInItsName(string select, string command)
        {
            // Annex's wall and door are added, then its door is removed.
            var s = Support.Load("data.json", "{links: [{id: 50, typeId: 51, name: 'Annex old.rvt : 1', status: 'Unloaded', document: {title: 'Annex old'}}, "
                + "{id: 60, typeId: 61, name: 'Annex.rvt : 1', document: {title: 'Annex', elements: [{id: 201, category: 'Walls', point: [0, 0, 0]}, {id: 202, category: 'Doors', point: [0, 0, 0]}]}}], "
                + Support.Steps(select + " click", "Select comboBox1 select Annex", "Select comboBox2 select Walls", "Select button1 click", "Select comboBox2 select Doors", "Select button1 click",
                    "Select button3 click", select + " click", "Select comboBox1 select Annex", "Select comboBox2 select Doors", "Select button2 click", "Select button3 click").Substring(1));
            Assert.DoesNotContain("threw", Support.Shown(() => s.Run(command), out _));
            // IDS is a static property on each command type, found through the assembly that holds
            // DataEx. Walls 201 and 202 were added and then door 202 was removed, so only 201 must
            // be left, taken from the loaded link 60 rather than the unloaded link 50 listed
            // first.
            Assert.Equal(new[] { 201 }, ((List<Element>)typeof(DataEx).Assembly.GetType(command).GetProperty("IDS").GetValue(null)).Select(e => e.Id.IntegerValue));
        }

        [Fact]
        public void RevitExcelLeavesGetRevitDataDisabledWhenTheActiveViewIsNoSchedule()
        {
            var s = Support.Load("data.json", Support.Steps("RtoE GetD click"));
            // Without activeView in the script, the active view is not a schedule, and the
            // captured output reports the GetD button as disabled.
            Assert.Contains("GetD is disabled", Support.Shown(() => s.Run("GaldaFen.VALRALIN.RtoE_F.RtoE"), out _));
        }

        [Fact]
        public void ExtractDataWritesOneRowPerElementWithTheParametersInListOrder()
        {
            // The parameters are added in the order Comments, Fire Rating, Mark. Fire Rating Up
            // gives Fire Rating, Comments, Mark, and then Comments Down gives Fire Rating, Mark,
            // Comments: the column order asserted below.
            var s = Support.Load("data.json", Support.Steps("BOQForm button9 click", "IDSel textBox1 text 101;102", "IDSel button1 click",
                "BOQForm Loader click", "BOQForm IP check", "BOQForm UserD check", "BOQForm PType click", "BOQForm PType select Comments", "BOQForm Add click",
                "BOQForm TP check", "BOQForm Shared check", "BOQForm PType click", "BOQForm PType select Fire Rating", "BOQForm Add click",
                "BOQForm IP check", "BOQForm BuiltIn check", "BOQForm PType click", "BOQForm PType select Mark", "BOQForm Add click",
                "BOQForm ParList select Fire Rating", "BOQForm Up click", "BOQForm ParList select Comments", "BOQForm Down click",
                "BOQForm button1 click", "BOQForm Close click"));
            var output = Support.Shown(() => s.Run("GaldaFen.VALRALIN.Extr_F.BOQForm"), out _);
            Assert.DoesNotContain("fail", output);
            Assert.DoesNotContain("threw", output);
            var rows = Rows(Boq);
            Assert.Equal(new[] { "Fire Rating", "Mark", "Comments" }, rows[0]);
            // Fire Rating comes from the walls' shared type, so both rows show EI60.
            Assert.Equal(new[] { "EI60", "A1", "north" }, rows[1]);
            Assert.Equal(new[] { "EI60", "A2", "south" }, rows[2]);
            Assert.Equal(3, rows.Count);
        }

        [Fact]
        public void LoadDataSortsParametersIntoSharedBuiltInAndUserKindsOfInstancesAndTypes()
        {
            var s = Support.Load("data.json");
            // A stale entry goes; 103 has no type; the two walls' one type is read once.
            var data = new List<DataEx> { new DataEx { SetName = "stale" } };
            Sta(() => new RevCopy(new[] { 101, 102, 103 }.Select(s.El).ToList(), data));
            // Each entry reads as kind, name and holder count, sorted ordinally so that the order
            // of insertion does not matter. Mark has 3 holders because the door carries one too.
            // Entries with 2 holders are on both walls. The type parameters have 1, because both
            // walls share one type and 103 has none.
            Assert.Equal(new[] { "1 Tag 2", "2 Mark 3", "3 Comments 2", "3 Phase 2", "3 Width 2", "4 Fire Rating 1", "5 Type Mark 1", "6 Type Note 1" },
                data.Select(d => d.Type + " " + d.SetName + " " + d.NParameterL.Count).OrderBy(x => x, StringComparer.Ordinal));
            // GetPar on wall 102 resolves Fire Rating to the parameter owned by type 20, not by
            // the instance.
            Assert.Equal(20, data.Single(d => d.SetName == "Fire Rating").GetPar(s.El(102)).Element.Id.IntegerValue);
        }
    }
}
