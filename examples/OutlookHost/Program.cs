// Does Outlook's part for the add-in, which Outlook can't do here: reads a mailbox file, loads the
// add-in, calls its ribbon's callbacks by name and shows or drives its task pane.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Outlook;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SallyForOutlook;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    /// <summary>
    /// Memberless object passed to the ribbon's onLoad callback, since the ribbon interface here
    /// declares nothing to implement.
    /// </summary>
    internal class RibbonUI : IRibbonUI
    {
    }

    internal class RibbonControl : IRibbonControl
    {
    }

    internal static class Program
    {
        /// <summary>Calls a ribbon callback by the name that the ribbon XML gives, as Office does.</summary>
        private static object Callback(object ribbon, XElement element, string attribute, object argument)
        {
            // Finds a public method on the ribbon's runtime type, named by the attribute value,
            // and invokes it with one argument, so each callback must take exactly one parameter;
            // a missing attribute yields a null name, which GetMethod rejects.
            return ribbon.GetType().GetMethod((string)element.Attribute(attribute)).Invoke(ribbon, new[] { argument });
        }

        [STAThread]
        private static void Main(string[] args)
        {
            // Json.NET builds the whole Outlook state from the first file. Inspector has no
            // parameterless constructor, so the JSON's currentItem, selectionStart and
            // selectionEnd go to that constructor, which creates the Word editor over the mail
            // body.
            var outlook = JsonConvert.DeserializeObject<Outlook.Application>(File.ReadAllText(args[0]));
            // The constructor fills the static Globals and subscribes the startup handler, so
            // OnStartup must follow it for that handler to run.
            var addIn = new ThisAddIn(new Factory(), outlook);
            addIn.OnStartup();
            // Only the ribbon interface's GUID makes the add-in create its CustomRibbon; any other
            // GUID gives null.
            var ribbon = (IRibbonExtensibility)addIn.RequestService(typeof(IRibbonExtensibility).GUID);
            var customUI = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Outlook.Explorer")).Root;
            Callback(ribbon, customUI, "onLoad", new RibbonUI());
            var buttons = customUI.Descendants().Where(e => e.Name.LocalName == "button").ToList();

            // Any argument after the file selects scripted mode: each is a JSON array of a host
            // method name followed by its arguments, such as ["getRecentEmails", 3].
            if (args.Length > 1)
            {
                Callback(ribbon, buttons[0], "onAction", new RibbonControl());
                // The last pane is the one the button just added; its only child is the WebBrowser
                // whose scripting object the page would call.
                var browser = (WebBrowser)addIn.CustomTaskPanes.Last().Control.Controls[0];
                foreach (var arg in args.Skip(1))
                    Console.WriteLine(Call(browser.ObjectForScripting, JArray.Parse(arg)));
                // Without an open mail window the editor is null, so Tables and Selection print as
                // null in the dump.
                var document = outlook.Inspector?.WordEditor as Microsoft.Office.Interop.Word.Document;
                var selection = document?.Application.Selection;
                Console.WriteLine(JsonConvert.SerializeObject(new
                {
                    Mail = outlook.Inspector?.CurrentItem,
                    document?.Tables,
                    Selection = selection == null ? null : new { selection.Start, selection.End, selection.Text },
                    outlook.Session.Inbox,
                }, Formatting.Indented));
                return;
            }

            var window = new Form { Text = "Outlook", Width = 900, Height = 600 };
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            window.Controls.Add(bar);
            foreach (var element in buttons)
            {
                var control = new RibbonControl();
                var button = new Button
                {
                    Text = (string)element.Attribute("label"),
                    Image = (System.Drawing.Image)Callback(ribbon, element, "getImage", control),
                    TextImageRelation = TextImageRelation.ImageAboveText,
                    AutoSize = true,
                };
                button.Click += (sender, e) =>
                {
                    // Counting first lets only the panes this onAction added be docked; hidden
                    // ones among them stay out of the window.
                    int shown = addIn.CustomTaskPanes.Count;
                    Callback(ribbon, element, "onAction", control);
                    foreach (var taskPane in addIn.CustomTaskPanes.Skip(shown).Where(p => p.Visible))
                    {
                        var box = new GroupBox { Text = taskPane.Title, Dock = DockStyle.Right, Width = 350 };
                        taskPane.Control.Dock = DockStyle.Fill;
                        box.Controls.Add(taskPane.Control);
                        window.Controls.Add(box);
                    }
                };
                bar.Controls.Add(button);
            }
            Application.Run(window);
        }

        /// <summary>
        /// Calls a host object method as the page's script would: by name, with the arguments
        /// converted to the parameter types, waiting on a returned task.
        /// </summary>
        private static string Call(object host, JArray call)
        {
            var method = host.GetType().GetMethod((string)call[0]);
            var parameters = method.GetParameters();
            // Parameters take the array items after the name in order; a parameter with no item
            // gets its declared default, and surplus items are ignored. So ["getRecentEmails", 3]
            // passes 3 converted to int.
            var arguments = parameters.Select((p, i) => i + 1 < call.Count ? call[i + 1].ToObject(p.ParameterType) : p.DefaultValue).ToArray();
            var result = method.Invoke(host, arguments);
            if (result is Task task)
            {
                task.Wait();
                // A Task<T> yields its Result by reflection; a plain Task gives null, printed as
                // "name -> null".
                result = method.ReturnType.IsGenericType ? method.ReturnType.GetProperty("Result").GetValue(task) : null;
            }
            return call[0] + " -> " + JsonConvert.SerializeObject(result);
        }
    }
}
