/*
 * Builds the add-in's ribbon when Revit starts. OnStartup calls AddRibbonPanel, which creates a
 * ToolBox tab with one Tools panel and adds a large push button per command, separated from one
 * another. Every button points at a command class in this same assembly; clicking it makes Revit
 * load that class by its full name and run its Execute. RtoE.cs disables and re-enables panels by
 * the same ToolBox tab name, so renaming the tab here affects that command too.
 */
using Autodesk.Revit.UI;
using System;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using System.Windows.Media.Imaging;

namespace GaldaFen
{
    public class ToolBoxTAP : IExternalApplication
    {
        /// <summary>
        /// Takes the UIControlledApplication that Revit passes to OnStartup. Being static, it needs
        /// no instance of this class.
        /// </summary>
        public static void AddRibbonPanel(UIControlledApplication application)
        {
            // The tab must exist before the panel below can be created in it by name.
            application.CreateRibbonTab("ToolBox");
            // The panel is placed by the tab text, so this string must match the tab name above
            // exactly.
            RibbonPanel ribbonPanel = application.CreateRibbonPanel("ToolBox", "Tools");
            // Every button below uses this path, so all command classes must live in the DLL that
            // contains this class.
            string thisAssemblyPath = Assembly.GetExecutingAssembly().Location;

            #region ConnectTo
            // The first argument is the button's internal name and must differ from every other
            // button's on the panel. The second is the visible label, where \n breaks it onto two
            // lines. typeof(...).FullName keeps the class name in step with the code and fails the
            // build if the class is gone.
            PushButtonData Ctp_Buton = new PushButtonData("Connect To", "Connect\nTo", thisAssemblyPath, typeof(MEP.ConnectTo_F.ConnectTo).FullName)
            {
                ToolTip = "Select Two MEP Elements then press Esc to Move and Connect second element to the first Element."
            };
            // The pack URI resolves only if icon.png is built as a Resource into the GaldaFen
            // assembly at exactly this folder path.
            Ctp_Buton.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/MEP/ConnectTo_F/icon.png"));
            // AddItem turns the data into a live button. The returned ribbon item is not kept, so
            // buttons can't be changed later from here.
            ribbonPanel.AddItem(Ctp_Buton);
            // A separator follows each button except the last, so the panel never ends in a
            // separator.
            ribbonPanel.AddSeparator();
            #endregion
            #region DisconnectFrom
            // Built the same way as the first button; only the names, target class and icon folder
            // differ. Each icon folder mirrors the command's namespace path.
            PushButtonData Dfp_Buton = new PushButtonData("Disconnect From", "Disconnect\nFrom", thisAssemblyPath, typeof(MEP.DisconnectFrom_F.DisconnectFrom).FullName)
            {
                ToolTip = "Select Two MEP Elements then press Esc to Disconnect from second element."
            };
            Dfp_Buton.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/MEP/DisconnectFrom_F/icon.png"));
            ribbonPanel.AddItem(Dfp_Buton);
            ribbonPanel.AddSeparator();
            #endregion
            #region ConnectBy
            // The label says Connect By, but the target is the ConnectPipes class in the
            // ConnectBy_F namespace. It is a different class from the ConnectPipes used by the
            // next button; their namespaces keep the two apart.
            PushButtonData Cnby_Buton = new PushButtonData("Connect By", "Connect\nBy", thisAssemblyPath, typeof(MEP.ConnectBy_F.ConnectPipes).FullName)
            {
                ToolTip = "Select Three Elements then press Esc to Align the second element in front the first Element and they will be connected via the third Element (Pipe or Duct or Tray)"
            };
            Cnby_Buton.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/MEP/ConnectBy_F/icon.png"));
            ribbonPanel.AddItem(Cnby_Buton);
            ribbonPanel.AddSeparator();
            #endregion
            #region ConnectPipes
            // This resolves to MEP.ConnectPipes_F.ConnectPipes, so its full name differs from the
            // previous button's target.
            PushButtonData Cntp_Buton = new PushButtonData("Connect Pipes", "Connect\nPipes", thisAssemblyPath, typeof(MEP.ConnectPipes_F.ConnectPipes).FullName)
            {
                ToolTip = "Select Two Pipes then press Esc to Create a vertical pipe connecting two othogonal Horizontal pipes"
            };
            Cntp_Buton.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/MEP/ConnectPipes_F/icon.png"));
            ribbonPanel.AddItem(Cntp_Buton);
            ribbonPanel.AddSeparator();
            #endregion
            #region MatchCurve
            // The internal name Match Curve Level differs from the label Match Curve; only the
            // internal name has to be unique.
            PushButtonData MC_Buton = new PushButtonData("Match Curve Level", "Match\nCurve", thisAssemblyPath, typeof(MEP.MatchCurve_F.MatchCurve).FullName)
            {
                ToolTip = "Select Source Curve then the Curves to be matched then press Esc"
            };
            MC_Buton.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/MEP/MatchCurve_F/icon.png"));
            ribbonPanel.AddItem(MC_Buton);
            ribbonPanel.AddSeparator();
            #endregion
            #region ASHRAE
            PushButtonData ASH_Butun = new PushButtonData("Change Ashrae", "Change\nAshrae", thisAssemblyPath, typeof(MEP.ASH_F.ASH).FullName)
            {
                ToolTip = "Select new value for Ashrae Coeffecient"
            };
            ASH_Butun.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/MEP/ASH_F/icon.png"));
            ribbonPanel.AddItem(ASH_Butun);
            ribbonPanel.AddSeparator();
            #endregion
            #region SplitByform
            // The label Splitter has no line break, so it shows on one line.
            PushButtonData SP_Butun = new PushButtonData("Splitter", "Splitter", thisAssemblyPath, typeof(MEP.Split_F.SplitByFormmini).FullName)
            {
                ToolTip = "Select Pipe to Split it Equally for Specific Length or Move Splits with Pipe selection"
            };
            SP_Butun.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/MEP/Split_F/icon.png"));
            ribbonPanel.AddItem(SP_Butun);
            ribbonPanel.AddSeparator();
            #endregion
            #region Joins
            // The target lives in the STR namespace, with its icon in the matching STR folder,
            // unlike the MEP buttons above.
            PushButtonData Jrt_Buton = new PushButtonData("Join Intersects", "Join\nIntersects", thisAssemblyPath, typeof(STR.JoinIntersect_F.JoinIntersect).FullName)
            {
                ToolTip = "Select Two MEP Elements then press Esc to Disconnect from second element."
            };
            Jrt_Buton.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/STR/JoinIntersect_F/icon.png"));
            ribbonPanel.AddItem(Jrt_Buton);
            ribbonPanel.AddSeparator();
            #endregion
            #region Elements of Link
            // From here on, targets sit in the CR and VALRALIN namespaces, with icon folders
            // following the same pattern.
            PushButtonData ELID = new PushButtonData("Element ID", "Element\nID", thisAssemblyPath, typeof(CR.LinkEID_F.LinkEID).FullName)
            {
                ToolTip = "Select Linked Element to get it's ID and it will be copied to clipboard"
            };
            ELID.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/CR/LinkEID_F/icon.png"));
            ribbonPanel.AddItem(ELID);
            ribbonPanel.AddSeparator();
            #endregion
            #region RotateSB
            PushButtonData RSB_Buton = new PushButtonData("Rotate SB", "Rotate\nSB", thisAssemblyPath, typeof(CR.RotateSB_F.RotateSB).FullName)
            {
                ToolTip = "Select Element then the face of required direction. The axis of rotation is around the center of SectionBox."
            };
            RSB_Buton.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/CR/RotateSB_F/icon.png"));
            ribbonPanel.AddItem(RSB_Buton);
            ribbonPanel.AddSeparator();
            #endregion
            #region Orient View
            PushButtonData OrntV = new PushButtonData("Orient View", "Orient\nView", thisAssemblyPath, typeof(CR.OrientV_F.OrientV).FullName)
            {
                ToolTip = "Select Element then the face of required direction."
            };
            OrntV.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/CR/OrientV_F/icon.png"));
            ribbonPanel.AddItem(OrntV);
            ribbonPanel.AddSeparator();
            #endregion
            #region Elements of selection
            PushButtonData ES = new PushButtonData("View Elements", "Viewer", thisAssemblyPath, typeof(CR.ZoomSelection_F.ViewSelect).FullName)
            {
                ToolTip = "Select Elements with Id or Pick them or select with filter or filter selected to zoom them or view in 3D or select them"
            };
            ES.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/CR/ZoomSelection_F/icon.png"));
            ribbonPanel.AddItem(ES);
            ribbonPanel.AddSeparator();
            #endregion
            #region Elements Copy Para
            PushButtonData CPP = new PushButtonData("Copy Parameters", "Copy\nParameters", thisAssemblyPath, typeof(VALRALIN.CopyP_F.CopyP).FullName)
            {
                ToolTip = "Copy Parameters of a Certain Category for all Links and Document"
            };
            CPP.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/VALRALIN/CopyP_F/icon.png"));
            ribbonPanel.AddItem(CPP);
            ribbonPanel.AddSeparator();
            #endregion
            #region Revit to Excel
            // The target RtoE is a Windows Forms form that also implements IExternalCommand. Revit
            // builds it through its parameterless constructor, and its Execute then opens a
            // separate form instance.
            PushButtonData R2E = new PushButtonData("Revit Excel", "Revit\nExcel", thisAssemblyPath, typeof(VALRALIN.RtoE_F.RtoE).FullName)
            {
                ToolTip = "Revit to Excel and back to Revit"
            };
            R2E.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/VALRALIN/RtoE_F/icon.png"));
            ribbonPanel.AddItem(R2E);
            ribbonPanel.AddSeparator();
            #endregion
            #region Extract to Excel
            PushButtonData E2E = new PushButtonData("Extract Data", "Extract\nData", thisAssemblyPath, typeof(VALRALIN.Extr_F.BOQForm).FullName)
            {
                ToolTip = "Extract Data to Excel"
            };
            E2E.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/VALRALIN/Extr_F/icon.png"));
            ribbonPanel.AddItem(E2E);
            ribbonPanel.AddSeparator();
            #endregion
            #region Created By
            // Runs the ID command from ID.cs, which only shows the author dialog.
            PushButtonData CrtId = new PushButtonData("Created By", "Created\nBy", thisAssemblyPath, typeof(ID).FullName)
            {
                ToolTip = "Created By"
            };
            // Unlike the feature icons, this image sits at the assembly root rather than in a
            // command folder.
            CrtId.LargeImage = new BitmapImage(new Uri("pack://application:,,,/GaldaFen;component/favicon.png"));
            ribbonPanel.AddItem(CrtId);
            #endregion
        }

        /// <summary>
        /// Nothing is subscribed or opened at startup, so there is nothing to undo here.
        /// </summary>
        public Result OnShutdown(Autodesk.Revit.UI.UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        /// <summary>
        /// Revit calls this when loading the add-in. Nothing here catches exceptions, so any thrown
        /// by AddRibbonPanel propagate out of it.
        /// </summary>
        public Result OnStartup(Autodesk.Revit.UI.UIControlledApplication application)
        {
            AddRibbonPanel(application);
            return Result.Succeeded;
        }
    }
}
