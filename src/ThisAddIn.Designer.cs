namespace SallyForOutlook
{
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
    {
        internal Microsoft.Office.Interop.Outlook.Application Application;

        /// <summary>
        /// Called by the host with its factory and its Outlook application.
        /// </summary>
        public ThisAddIn(Microsoft.Office.Tools.Outlook.Factory factory, Microsoft.Office.Interop.Outlook.Application application)
        {
            Globals.Factory = factory;
            this.Application = application;
            Globals.ThisAddIn = this;
            this.InternalStartup();
        }
    }

    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }

        internal static Microsoft.Office.Tools.Outlook.Factory Factory { get; set; }
    }
}
