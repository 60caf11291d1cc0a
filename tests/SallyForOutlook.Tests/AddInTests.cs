/*
 * Drives the add-in as the host does and checks its effects on the open mail, recipients, inbox,
 * attachments and Word tables. xUnit builds the class anew for each test, so each test gets a
 * fresh Outlook with no mail window, an empty selection and an empty inbox, plus a newly loaded
 * add-in whose ribbon is kept. OpenMail sets the open mail window with a selection. PressOpen
 * clicks the ribbon button and returns the scripting host of the pane that click added.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Office.Tools.Ribbon;
using Newtonsoft.Json.Linq;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace SallyForOutlook.Tests
{
    /// <summary>
    /// Each test loads the add-in on a stand-in Outlook as the host does, presses the ribbon's
    /// button and calls the OutlookHostObject that the new pane handed its browser. Globals is
    /// static, so the tests share one class and run one at a time.
    /// </summary>
    public class AddInTests
    {
        private readonly Microsoft.Office.Interop.Outlook.Application outlook = new Microsoft.Office.Interop.Outlook.Application();
        private readonly ThisAddIn addIn;
        private readonly CustomRibbon ribbon;

        public AddInTests()
        {
            addIn = new ThisAddIn(new Factory(), outlook);
            addIn.OnStartup();
            // Cast to CustomRibbon so tests can call its callbacks directly instead of by the
            // names in the XML.
            ribbon = (CustomRibbon)addIn.RequestService(typeof(IRibbonExtensibility).GUID);
        }

        private MailItem OpenMail(string body, int selectionStart, int selectionEnd)
        {
            // HTMLBody is fixed so the setBody test can see HTML prepended to it.
            var mail = new MailItem { Subject = "Hi", Body = body, HTMLBody = "<p>Bye</p>" };
            // The selection offsets index into Body, so ("Hello world", 6, 11) selects "world".
            outlook.Inspector = new Inspector(mail, selectionStart, selectionEnd);
            return mail;
        }

        private OutlookHostObject PressOpen()
        {
            // The pane goes into the mail window open at the moment of the press, or into the main
            // window when none is open.
            ribbon.OnCustomButtonClick(null);
            var browser = (WebBrowser)addIn.CustomTaskPanes.Last().Control.Controls[0];
            return (OutlookHostObject)browser.ObjectForScripting;
        }

        [Fact]
        public void LoadGivesTheRibbonXmlWithItsCallbacksAndTheImage()
        {
            var xml = ribbon.GetCustomUI("Microsoft.Outlook.Mail.Compose");
            Assert.Equal(xml, ribbon.GetCustomUI("Microsoft.Outlook.Explorer"));
            var customUI = XDocument.Parse(xml).Root;
            var button = customUI.Descendants().Single(e => e.Name.LocalName == "button");
            Assert.Equal("Ribbon_Load", (string)customUI.Attribute("onLoad"));
            Assert.Equal("GetCustomImage", (string)button.Attribute("getImage"));
            Assert.Equal("OnCustomButtonClick", (string)button.Attribute("onAction"));
            ribbon.Ribbon_Load(null);
            using (var image = ribbon.GetCustomImage(null))
                Assert.True(image.Width > 0);
        }

        [Fact]
        public void OpenShowsTheSallyPaneInTheMailWindowElseTheMainWindow()
        {
            OpenMail("", 0, 0);
            var inspector = outlook.Inspector;
            Assert.NotNull(PressOpen());
            outlook.Inspector = null;
            Assert.NotNull(PressOpen());
            // Panes keep the order of the presses: the first belongs to the mail window, and the
            // second, pressed with no inspector, to the main window.
            Assert.Equal(new object[] { inspector, null }, addIn.CustomTaskPanes.Select(p => p.Window));
            Assert.All(addIn.CustomTaskPanes, p => Assert.True(p.Visible && p.Title == "Sally"));
            // The designer ribbon is built directly; its first tab's first group must start with a
            // toggle button that has an image.
            var designerButton = (RibbonToggleButton)new ManageTaskPaneRibbon().Tabs[0].Groups[0].Items[0];
            Assert.NotNull(designerButton.Image);
        }

        [Fact]
        public void MailWindowStateFollowsTheOpenItem()
        {
            var host = PressOpen();
            // The host was taken before any mail opened, yet each call sees the current item:
            // Unknown with none, Compose for an unsent mail, Read once sent, and Unknown for an
            // item that is not a mail.
            Assert.Equal("Unknown", host.getMailWindowState());
            var mail = OpenMail("", 0, 0);
            Assert.Equal("Compose", host.getMailWindowState());
            mail.Sent = true;
            Assert.Equal("Read", host.getMailWindowState());
            outlook.Inspector.CurrentItem = new object();
            Assert.Equal("Unknown", host.getMailWindowState());
        }

        [Fact]
        public async Task InsertTextGoesBeforeOrAfterTheSelectionAndSaves()
        {
            var mail = OpenMail("Hello world", 6, 11);
            var host = PressOpen();
            // Position is matched ignoring case, and an unknown one like "elsewhere" also inserts
            // after. So "big " goes before "world", then "!" and "?" follow, giving "Hello big
            // world!?"; a null position changes nothing and does not save.
            await host.insertText("big ", "before");
            await host.insertText("!", "AFTER");
            await host.insertText("?", "elsewhere");
            Assert.Equal("Hello big world!?", mail.Body);
            Assert.True(mail.Saved);
            mail.Saved = false;
            await host.insertText("x", null);
            Assert.Equal("Hello big world!?", mail.Body);
            Assert.False(mail.Saved);
        }

        [Fact]
        public async Task InsertOoxmlReplacesTheSelectionAndSelectsTheText()
        {
            var mail = OpenMail("Dear X,", 5, 6);
            var host = PressOpen();
            // The two w:t runs join into "Anne", which replaces the "X" at 5..6, giving "Dear
            // Anne,"; the selection then covers the new text.
            await host.insertOoxml("<w:p xmlns:w='http://schemas.openxmlformats.org/wordprocessingml/2006/main'><w:r><w:t>Ann</w:t></w:r><w:r><w:t>e</w:t></w:r></w:p>");
            Assert.Equal("Dear Anne,", mail.Body);
            Assert.Equal("Anne", await host.getSelectedText());
            Assert.True(mail.Saved);
        }

        [Fact]
        public async Task InsertTableTakesItsWidthFromTheFirstRowAndMarksItAsHeader()
        {
            var mail = OpenMail("", 0, 0);
            var host = PressOpen();
            await host.insertTable("[]");
            Assert.False(mail.Saved);
            // Rows of 2, 1 and 3 cells make a 2-column table from the first row: the short row
            // gets an empty cell and "f" is dropped. Cells enumerate row by row: a, b, c, "", d,
            // e.
            await host.insertTable("[[\"a\",\"b\"],[\"c\"],[\"d\",\"e\",\"f\"]]");
            var table = ((Word.Document)outlook.Inspector.WordEditor).Tables.Single();
            Assert.Equal(new[] { "a", "b", "c", "", "d", "e" }, table.Cells.Cast<Word.Cell>().Select(c => c.Range.Text));
            Assert.Equal(1, table.Borders.Enable);
            // Only the first row is bold, and it is the one shaded gray, as Rows counts from 1.
            Assert.Equal(new[] { 1, 0, 0 }, table.Rows.Select(r => r.Range.Bold));
            Assert.Equal(Word.WdColor.wdColorGray15, table.Rows[1].Range.Shading.BackgroundPatternColor);
            Assert.True(mail.Saved);
        }

        [Fact]
        public async Task ReadingGivesTheTrimmedSelectionAndBody()
        {
            OpenMail(" Hello  world \n", 0, 8);
            var host = PressOpen();
            // Even after deselect, the test expects the text at 0..8, " Hello  ", trimmed to
            // "Hello"; the body is trimmed at its ends but keeps the inner double space.
            host.deselect();
            Assert.Equal("Hello", await host.getSelectedText());
            Assert.Equal("Hello  world", await host.getDocumentContent());
        }

        [Fact]
        public async Task InTheMainWindowTheSelectedMailIsReadAndEditorCallsChangeNothing()
        {
            // With no mail window open, the pane goes to the main window and reads the first
            // selected mail: its content is trimmed, the selected text is empty, and the three
            // edits leave the body unchanged and unsaved.
            var mail = new MailItem { Body = " Selected " };
            outlook.Explorer.Selection.Add(mail);
            var host = PressOpen();
            Assert.Equal("Selected", await host.getDocumentContent());
            Assert.Equal("", await host.getSelectedText());
            await host.insertText("x", "before");
            await host.insertOoxml("<w:t xmlns:w='w'>x</w:t>");
            await host.insertTable("[[\"x\"]]");
            Assert.Equal(" Selected ", mail.Body);
            Assert.False(mail.Saved);
        }

        [Fact]
        public async Task SetSubjectReplacesAndSetBodyPrependsAsHtmlOnlyForHtml()
        {
            var mail = OpenMail("Bye", 0, 0);
            var host = PressOpen();
            await host.setSubject("New");
            // Only the lowercase type "html" counts as HTML and prepends to HTMLBody with a <br/>;
            // "HTML" prepends to the plain Body with a newline.
            await host.setBody("<b>Hi</b>", "html");
            await host.setBody("Hi", "HTML");
            Assert.Equal("New", mail.Subject);
            Assert.Equal("<b>Hi</b><br/><p>Bye</p>", mail.HTMLBody);
            Assert.Equal("Hi" + Environment.NewLine + "Bye", mail.Body);
            Assert.True(mail.Saved);
        }

        [Fact]
        public async Task ToReplacesEveryRecipientWhileCcAndBccAdd()
        {
            var mail = OpenMail("", 0, 0);
            var host = PressOpen();
            // CC and BCC add entries of types 2 and 3, named "Name <address>", or the bare address
            // when no display name is given. The To call then replaces every entry, CC and BCC
            // included, with type 1 entries, and an empty display name also gives the bare
            // address.
            await host.setCCRecipients("[{\"displayName\":\"Ann\",\"emailAddress\":\"ann@example.com\"}]");
            await host.setBCCRecipients("[{\"emailAddress\":\"bo@example.com\"}]");
            Assert.Equal(new[] { "Ann <ann@example.com> 2", "bo@example.com 3" }, mail.Recipients.Select(r => r.Name + " " + r.Type));
            await host.setToRecipients("[{\"displayName\":\"\",\"emailAddress\":\"cy@example.com\"},{\"displayName\":\"Di\",\"emailAddress\":\"di@example.com\"}]");
            Assert.Equal(new[] { "cy@example.com 1", "Di <di@example.com> 1" }, mail.Recipients.Select(r => r.Name + " " + r.Type));
            Assert.True(mail.Saved);
        }

        [Fact]
        public async Task RecentEmailsAreTheInboxMailsSinceTheCutoffWithSmtpSenders()
        {
            var host = PressOpen();
            Assert.Equal("[]", await host.getRecentEmails(3));
            var inbox = outlook.Session.Inbox.Items;
            // Four days old, so outside the three-day cutoff and left out.
            inbox.Add(new MailItem { EntryID = "old", ReceivedTime = DateTime.Now.AddDays(-4) });
            inbox.Add(new MailItem
            {
                EntryID = "exchange", Subject = "S", SenderName = "Ann", Body = "B", ReceivedTime = DateTime.Now.AddDays(-2),
                SenderEmailType = "EX", SenderEmailAddress = "/o=ex/cn=ann",
                Sender = new AddressEntry { ExchangeUser = new ExchangeUser { PrimarySmtpAddress = "ann@example.com" } },
                Attachments = { new Attachment { FileName = "a.txt" } },
            });
            inbox.Add(new MailItem { EntryID = "unknown", SenderEmailType = "ex", SenderEmailAddress = "/o=ex/cn=bo", ReceivedTime = DateTime.Now });
            var mails = JArray.Parse(await host.getRecentEmails(3));
            // Results come newest first. The EX sender resolves through its Exchange user to an
            // SMTP address, while the mail of type "ex" with no Sender keeps its raw address.
            Assert.Equal(new[] { "unknown", "exchange" }, mails.Select(m => (string)m["entryId"]));
            Assert.Equal(new[] { "/o=ex/cn=bo", "ann@example.com" }, mails.Select(m => (string)m["senderEmail"]));
            Assert.Equal(new[] { false, true }, mails.Select(m => (bool)m["hasAttachments"]));
            Assert.Equal("S Ann B", $"{mails[1]["subject"]} {mails[1]["senderName"]} {mails[1]["body"]}");
        }

        [Fact]
        public async Task AttachmentContentIsTheFirstMatchIgnoringCaseAndItsFileIsRemoved()
        {
            // A fresh random name keeps the temp-folder check below from matching files of other
            // runs.
            var name = Guid.NewGuid() + ".TXT";
            var mail = OpenMail("", 0, 0);
            mail.Attachments.Add(new Attachment { FileName = name, Content = new byte[] { 1, 2, 3 } });
            mail.Attachments.Add(new Attachment { FileName = name.ToLowerInvariant(), Content = new byte[] { 4 } });
            var host = PressOpen();
            Assert.Equal(new[] { name, name.ToLowerInvariant() }, host.getAttachmentList());
            // Both names match ignoring case, and the first attachment wins: bytes 1, 2, 3 in
            // Base64 are "AQID". A name with no match gives an empty string.
            Assert.Equal("AQID", await host.getAttachmentContent(name.ToLowerInvariant()));
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "*" + name));
            Assert.Equal("", await host.getAttachmentContent("missing.txt"));
        }
    }
}
