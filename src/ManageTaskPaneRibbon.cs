/*
 * Handles the Sally tab's Open toggle button: a click takes Outlook's active inspector and hands
 * it to the add-in's CreateTaskPaneForInspector. The load and button1 handlers are empty.
 */
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;

namespace SallyForOutlook
{
    public partial class ManageTaskPaneRibbon
    {
        private void ManageTaskPaneRibbon_Load(object sender, RibbonUIEventArgs e)
        {
        }

        private void button1_Click(object sender, RibbonControlEventArgs e)
        {
        }

        private void toggleButton1_Click(object sender, RibbonControlEventArgs e)
        {
            Microsoft.Office.Interop.Outlook.Inspector inspector = Globals.ThisAddIn.Application.ActiveInspector();
            Globals.ThisAddIn.CreateTaskPaneForInspector(inspector);
        }
    }
}
