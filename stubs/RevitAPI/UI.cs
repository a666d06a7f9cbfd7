// A stand-in of the host program's API (not the host): the command and application interfaces,
// the ribbon, the UI document and its open views, and TaskDialog, which writes to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode
    {
        Manual,
        ReadOnly
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }

        public TransactionMode Mode { get; }
    }
}

namespace Autodesk.Revit.Exceptions
{
    /// <summary>Thrown by a pick the person ends with Esc.</summary>
    public class OperationCanceledException : Exception
    {
        public OperationCanceledException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Succeeded,
        Failed,
        Cancelled
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public class ExternalCommandData
    {
        internal ExternalCommandData(UIApplication application) { Application = application; }

        public UIApplication Application { get; }
    }

    public class UIApplication
    {
        internal UIApplication(UIDocument activeUIDocument) { ActiveUIDocument = activeUIDocument; }

        public UIDocument ActiveUIDocument { get; }

        internal readonly List<string> Tabs = new List<string>();
        internal readonly List<RibbonPanel> Panels = new List<RibbonPanel>();

        /// <summary>The panels the add-in made on that tab; none where it made none.</summary>
        public List<RibbonPanel> GetRibbonPanels(string tabName) => Panels.Where(p => p.Tab == tabName).ToList();
    }

    public class UIControlledApplication
    {
        private readonly UIApplication application;
        internal UIControlledApplication(UIApplication application) { this.application = application; }

        public void CreateRibbonTab(string tabName)
        {
            if (application.Tabs.Contains(tabName))
            {
                throw new ArgumentException("A tab named \"" + tabName + "\" already exists.");
            }
            application.Tabs.Add(tabName);
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (!application.Tabs.Contains(tabName))
            {
                throw new ArgumentException("There is no tab named \"" + tabName + "\".");
            }
            RibbonPanel panel = new RibbonPanel(tabName, panelName);
            application.Panels.Add(panel);
            return panel;
        }
    }

    public class RibbonPanel
    {
        internal RibbonPanel(string tab, string name)
        {
            Tab = tab;
            Name = name;
        }

        public string Name { get; }
        public bool Enabled { get; set; } = true;

        internal readonly string Tab;
        internal readonly List<RibbonItemData> Items = new List<RibbonItemData>();

        /// <summary>
        /// In the host API AddItem returns the RibbonItem it creates; this stub returns nothing and
        /// only records the data.
        /// </summary>
        public void AddItem(RibbonItemData itemData)
        {
            if (Items.Any(i => i.Name == itemData.Name))
            {
                throw new ArgumentException("The panel already has an item named \"" + itemData.Name + "\".");
            }
            Items.Add(itemData);
        }

        /// <summary>
        /// This stub does nothing here, unlike the host API, which adds a separator to the panel.
        /// </summary>
        public void AddSeparator() { }
    }

    public abstract class RibbonItemData
    {
        internal RibbonItemData(string name) { Name = name; }

        public string Name { get; }
    }

    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name)
        {
            Text = text;
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string Text { get; }
        public string AssemblyName { get; }
        public string ClassName { get; }
        public string ToolTip { get; set; }
        public ImageSource LargeImage { get; set; }
    }

    public class UIDocument
    {
        internal UIDocument(Document document)
        {
            Document = document;
            Selection = new Autodesk.Revit.UI.Selection.Selection(document);
        }

        public Document Document { get; }
        public Autodesk.Revit.UI.Selection.Selection Selection { get; }

        /// <summary>Setting it opens the view; not while a transaction is open, as in the host.</summary>
        public View ActiveView
        {
            get => Document.ActiveView;
            set
            {
                if (Document.Open != null)
                {
                    throw new InvalidOperationException("The active view cannot be changed while a transaction is open.");
                }
                OpenView(value);
            }
        }

        internal readonly List<ElementId> OpenViews = new List<ElementId>();
        /// <summary>The last ZoomAndCenterRectangle: its view and two corners.</summary>
        internal ElementId ZoomView;
        internal XYZ[] Zoom;

        /// <summary>
        /// In the host the view change is asynchronous and happens only after the command returns;
        /// this stub opens the view at once and skips the open-transaction check that the
        /// ActiveView setter makes.
        /// </summary>
        public void RequestViewChange(View view) => OpenView(view);

        public IList<UIView> GetOpenUIViews() => OpenViews.Select(id => new UIView(this, id)).ToList();

        internal void OpenView(View view)
        {
            if (view == null || view.Document != Document || view.IsTemplate)
            {
                throw new ArgumentException("The view cannot be opened.");
            }
            Document.ActiveView = view;
            if (!OpenViews.Contains(view.Id))
            {
                OpenViews.Add(view.Id);
            }
        }
    }

    public class UIView
    {
        private readonly UIDocument uiDocument;

        internal UIView(UIDocument uiDocument, ElementId viewId)
        {
            this.uiDocument = uiDocument;
            ViewId = viewId;
        }

        public ElementId ViewId { get; }

        /// <summary>
        /// The host zooms the view to the rectangle; this stub only records the view and the two
        /// corners so that the runner's report can show them.
        /// </summary>
        public void ZoomAndCenterRectangle(XYZ viewCorner1, XYZ viewCorner2)
        {
            uiDocument.ZoomView = ViewId;
            uiDocument.Zoom = new[] { viewCorner1, viewCorner2 };
        }
    }

    public enum TaskDialogResult
    {
        Close
    }

    public enum TaskDialogIcon
    {
        TaskDialogIconNone,
        TaskDialogIconInformation
    }

    public enum TaskDialogCommandLinkId
    {
        CommandLink1,
        CommandLink2,
        CommandLink3,
        CommandLink4
    }

    /// <summary>Shown as one line on standard output: the title, then the texts.</summary>
    public class TaskDialog
    {
        private readonly string title;
        private readonly List<string> links = new List<string>();

        public TaskDialog(string title) { this.title = title; }

        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public TaskDialogIcon MainIcon { get; set; }

        /// <summary>
        /// The link's id is ignored, so a shown dialog can never report which link was chosen,
        /// unlike the host, whose Show returns the clicked link.
        /// </summary>
        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent) => links.Add("[" + mainContent + "]");
        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent, string supportingContent) => links.Add("[" + mainContent + ": " + supportingContent + "]");

        public TaskDialogResult Show() => Write(title, new[] { MainInstruction, MainContent }.Concat(links));

        public static TaskDialogResult Show(string title, string mainInstruction) => Write(title, new[] { mainInstruction });

        /// <summary>
        /// Nothing waits for the person here: Write always returns Close, whereas the host shows a
        /// modal dialog and returns the button pressed.
        /// </summary>
        private static TaskDialogResult Write(string title, IEnumerable<string> texts)
        {
            Console.WriteLine("TaskDialog \"" + title + "\": " + string.Join(" | ", texts.Where(t => !string.IsNullOrEmpty(t))));
            return TaskDialogResult.Close;
        }
    }
}
