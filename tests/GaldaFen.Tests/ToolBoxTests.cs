/*
 * Checks the ToolBox add-in in three parts: that its ribbon start-up wires sixteen buttons to
 * command classes and packaged icons, that the manifest names its application class, and that the
 * Created By and join-intersect commands behave on the str.json model. Commands run through
 * Support, which loads a model with optional JSON overrides and runs a command by its full class
 * name. Support also returns the dialog text shown, the command's result and a text report of the
 * model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Linq;
using Autodesk.Revit.UI;
using Xunit;

namespace GaldaFen.Tests
{
    public class ToolBoxTests
    {
        /// <summary>
        /// WPF is missing under Mono, so AddRibbonPanel cannot run here: its code is followed
        /// instead, reading each button's class (typeof) and icon (pack URI) from its IL.
        /// </summary>
        [Fact]
        public void StartUpLinksSixteenButtonsToCommandClassesAndIcons()
        {
            var method = typeof(ToolBoxTAP).GetMethod("AddRibbonPanel");
            var il = method.GetMethodBody().GetILAsByteArray();
            var strings = new List<string>();
            var commands = new HashSet<Type>();
            // Every byte offset is tried and read as an opcode followed by a four-byte token; the
            // bound keeps bytes i + 1 through i + 4 inside the array.
            for (int i = 0; i + 4 < il.Length; i++)
            {
                int token = BitConverter.ToInt32(il, i + 1);
                // 0x72 with a token whose top byte is 0x70 is ldstr of a user string; 0xD0 with a
                // top byte of 0x02 is ldtoken of a type defined in this module, which is how
                // typeof compiles.
                if (il[i] == 0x72 && token >> 24 == 0x70)
                {
                    strings.Add(method.Module.ResolveString(token));
                }
                else if (il[i] == 0xD0 && token >> 24 == 0x02 && method.Module.ResolveType(token) is Type type && typeof(IExternalCommand).IsAssignableFrom(type))
                {
                    // Only types implementing IExternalCommand count, and the set drops repeats,
                    // so a count of 16 means sixteen distinct command classes.
                    commands.Add(type);
                }
            }
            Assert.Equal(16, commands.Count);
            Assert.Contains("ToolBox", strings);
            Assert.Contains("Tools", strings);
            // The text after "component/" (10 characters) is the resource path; it is lower-cased
            // to match the keys of the compiled resources, and 16 distinct paths mean no two
            // buttons share an icon.
            var icons = strings.Where(x => x.StartsWith("pack://")).Select(x => x.Substring(x.IndexOf("component/") + 10).ToLowerInvariant()).ToList();
            Assert.Equal(16, icons.Distinct().Count());
            using (var reader = new ResourceReader(typeof(ToolBoxTAP).Assembly.GetManifestResourceStream("GaldaFen.g.resources")))
            {
                var resources = reader.Cast<DictionaryEntry>().Select(x => (string)x.Key).ToList();
                // Each icon path must name an entry in GaldaFen.g.resources, so a missing image
                // fails here and not when the ribbon loads.
                Assert.All(icons, x => Assert.Contains(x, resources));
            }
            // The host loads ToolBoxTAP because the manifest beside GaldaFen.dll names it.
            var addIn = XDocument.Load(Path.Combine(Path.GetDirectoryName(new Uri(typeof(ToolBoxTAP).Assembly.CodeBase).LocalPath), "GaldaFen.addin")).Root.Element("AddIn");
            Assert.Equal("GaldaFen.dll", (string)addIn.Element("Assembly"));
            Assert.Equal(typeof(ToolBoxTAP).FullName, (string)addIn.Element("FullClassName"));
            Assert.StartsWith("OnStartup: ", Support.Load("str.json").Startup());
        }

        [Fact]
        public void CreatedByShowsTheAuthorDialog()
        {
            var s = Support.Load("str.json");
            Assert.Contains("TaskDialog \"Created By\": This Effort is just to help", Support.Shown(() => s.Run("GaldaFen.ID"), out var result));
            Assert.Equal(Result.Succeeded, result);
        }

        [Fact]
        public void JoinIntersectsJoinsEachTouchingUnjoinedPairThinnerFloorFirst()
        {
            var s = Support.Load("str.json");
            // Three pairs are listed afterwards but only two joints are reported, so [201]+[202]
            // is already joined in str.json and is not counted again.
            Assert.Contains("Number of Joints Done is 2", Support.Shown(() => s.Run("GaldaFen.STR.JoinIntersect_F.JoinIntersect"), out var result));
            Assert.Equal(Result.Succeeded, result);
            Assert.Contains("Joined geometry: [201]+[202], [201]+[204], [203]+[202]", s.Report());
        }

        [Fact]
        public void JoinIntersectsEscJoinsNothing()
        {
            var s = Support.Load("str.json", "{picks: ['esc']}");
            Assert.Equal(Result.Cancelled, s.Run("GaldaFen.STR.JoinIntersect_F.JoinIntersect"));
            // The trailing newline shows that the join already present, [201]+[202], is the whole
            // list: cancelling at the only pick adds nothing.
            Assert.Contains("Joined geometry: [201]+[202]\n", s.Report());
        }
    }
}
