// Stand-in for Office's ribbon interfaces and the VSTO runtime (Microsoft.Office.Core,
// Microsoft.Office.Tools), which can't be had here: only the members that the add-in calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Core
{
    [Guid("000C0396-0000-0000-C000-000000000046")]
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonUI
    {
    }

    public interface IRibbonControl
    {
    }

    public enum RibbonControlSize { RibbonControlSizeRegular, RibbonControlSizeLarge }
}

namespace Microsoft.Office.Tools
{
    public class CustomTaskPane
    {
        public UserControl Control { get; internal set; }
        public string Title { get; internal set; }
        /// <summary>The inspector it belongs to, or null for the main window.</summary>
        public object Window { get; internal set; }
        /// <summary>
        /// Setting Visible only stores the flag in this stub; in VSTO it shows or hides the pane in
        /// Office's window.
        /// </summary>
        public bool Visible { get; set; }
    }

    public class CustomTaskPaneCollection : List<CustomTaskPane>
    {
        public CustomTaskPane Add(UserControl control, string title) => Add(control, title, null);

        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            var taskPane = new CustomTaskPane { Control = control, Title = title, Window = window };
            Add(taskPane);
            return taskPane;
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    public class Factory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactory();

        public RibbonFactory GetRibbonFactory() => ribbonFactory;
    }

    /// <summary>What the host sees of an add-in: its start, its ribbon and its task panes.</summary>
    public abstract class OutlookAddInBase
    {
        public event EventHandler Startup;

        public Tools.CustomTaskPaneCollection CustomTaskPanes { get; } = new Tools.CustomTaskPaneCollection();

        public void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);

        /// <summary>The host asks for the add-in's services by interface id, as Office does.</summary>
        public object RequestService(Guid serviceGuid)
        {
            return serviceGuid == typeof(IRibbonExtensibility).GUID ? CreateRibbonExtensibilityObject() : null;
        }

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject() => null;
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public enum RibbonControlIdType { Custom, Office }

    public class RibbonControlId
    {
        public RibbonControlIdType ControlIdType { get; set; }
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public class RibbonControlEventArgs : EventArgs
    {
    }

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() => new RibbonTab();

        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();

        public RibbonToggleButton CreateRibbonToggleButton() => new RibbonToggleButton();
    }

    public abstract class RibbonComponent : Component
    {
        public string Name { get; set; }
        public string Label { get; set; }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }

        public void PerformLayout()
        {
        }
    }

    public class RibbonTab : RibbonComponent
    {
        public RibbonControlId ControlId { get; } = new RibbonControlId();
        public List<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonComponent
    {
        public List<RibbonComponent> Items { get; } = new List<RibbonComponent>();
    }

    public class RibbonToggleButton : RibbonComponent
    {
        public RibbonControlSize ControlSize { get; set; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        /// <summary>
        /// Nothing in this stub raises Click; in VSTO, Office raises it when the button is pressed.
        /// </summary>
        public event RibbonControlEventHandler Click;
    }

    public class RibbonBase : RibbonComponent
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
        }

        public RibbonFactory Factory { get; }
        public string RibbonType { get; set; }
        public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();
        /// <summary>
        /// Nothing in this stub raises Load; in VSTO it fires when Office loads the ribbon.
        /// </summary>
        public event RibbonUIEventHandler Load;
    }

    /// <summary>The stand-in host makes no designer ribbons, so it finds none.</summary>
    public abstract class RibbonCollectionBase
    {
        protected RibbonCollectionBase(RibbonFactory factory)
        {
        }

        protected T GetRibbon<T>() where T : RibbonBase => null;

        protected T GetRibbonContextCollection<T>(object context) where T : RibbonCollectionBase => null;
    }
}
