using System.Configuration;
using System.Windows.Forms;

namespace SallyForOutlook
{
    /// <summary>
    /// The task pane: a browser showing the add-in's page, whose script reaches the mail through
    /// an OutlookHostObject.
    /// </summary>
    public class TaskPaneControl : UserControl
    {
        public TaskPaneControl()
        {
            var browser = new WebBrowser { Dock = DockStyle.Fill, ObjectForScripting = new OutlookHostObject() };
            Controls.Add(browser);
            var config = ConfigurationManager.OpenExeConfiguration(typeof(TaskPaneControl).Assembly.Location);
            browser.Navigate(config.AppSettings.Settings["TaskPaneUrl"].Value);
        }
    }
}
