using System;
using Microsoft.Office.Interop.Outlook;

namespace SallyForOutlook
{
    public partial class ThisAddIn
    {
        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
        }

        protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new CustomRibbon();
        }

        /// <summary>
        /// Opens the Sally pane in the given mail window, or in the main window when it is null.
        /// </summary>
        public void CreateTaskPaneForInspector(Inspector inspector)
        {
            var taskPane = inspector == null
                ? this.CustomTaskPanes.Add(new TaskPaneControl(), "Sally")
                : this.CustomTaskPanes.Add(new TaskPaneControl(), "Sally", inspector);
            taskPane.Visible = true;
        }

        #region VSTO generated code

        private void InternalStartup()
        {
            this.Startup += new EventHandler(ThisAddIn_Startup);
        }

        #endregion
    }
}
