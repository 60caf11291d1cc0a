/*
 * Supplies Outlook's ribbon through IRibbonExtensibility, reading both the ribbon XML and its icon
 * from resources embedded in this assembly. GetCustomUI returns the XML and GetCustomImage returns
 * the icon. OnCustomButtonClick passes the active inspector to the add-in's
 * CreateTaskPaneForInspector. Ribbon_Load keeps the IRibbonUI handed over when the ribbon loads.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace SallyForOutlook
{
    [ComVisible(true)]
    public class CustomRibbon : IRibbonExtensibility
    {
        private IRibbonUI ribbon;

        public CustomRibbon()
        {
        }

        public string GetCustomUI(string ribbonID)
        {
            return GetResourceText("SallyForOutlook.CustomRibbon.xml");
        }

        /// <summary>
        /// The resource stream and the decoded bitmap are both disposed on return, and only the
        /// copy outlives the call.
        /// </summary>
        public Bitmap GetCustomImage(IRibbonControl control)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string resourceName = "SallyForOutlook.Resources.sally.png";

            using (Stream resourceStream = assembly.GetManifestResourceStream(resourceName))
            {
                if (resourceStream == null)
                {
                    // A missing icon resource raises an exception instead of returning a null
                    // image.
                    throw new Exception($"找不到嵌入资源: {resourceName}");
                }
                // A bitmap needs its stream for its whole life, so the caller gets a copy that
                // holds its own pixels once the stream is closed.
                using (Bitmap image = new Bitmap(resourceStream))
                {
                    return new Bitmap(image);
                }
            }
        }

        public void OnCustomButtonClick(IRibbonControl control)
        {
            Microsoft.Office.Interop.Outlook.Inspector inspector = Globals.ThisAddIn.Application.ActiveInspector();
            Globals.ThisAddIn.CreateTaskPaneForInspector(inspector);
        }

        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            this.ribbon = ribbonUI;
        }

        private static string GetResourceText(string resourceName)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var resourceNames = assembly.GetManifestResourceNames();
            // Resource names are matched ignoring case, and the first match is read as text. With
            // no match the result is null, which GetCustomUI passes on unchanged.
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(assembly.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                            return resourceReader.ReadToEnd();
                    }
                }
            }
            return null;
        }
    }
}
