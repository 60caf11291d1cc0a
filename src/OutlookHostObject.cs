/*
 * Exposes the current Outlook mail to COM callers through methods that read or change it. Most
 * methods locate the mail through GetCurrentMailItem, which prefers the active inspector's item
 * and falls back to the first item selected in the explorer. Edits inside the body go through the
 * active inspector's Word editor, so they take effect only while an inspector is open. Each change
 * is followed by Save on the mail. Most methods catch their errors and return empty values or
 * write a console line. Tables, recipients and the recent-mail list travel as JSON through
 * Newtonsoft.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using Exception = System.Exception;

namespace SallyForOutlook
{
    /// <summary>
    /// Shape of each entry in the recipients JSON. The property names are the JSON keys displayName
    /// and emailAddress.
    /// </summary>
    [ComVisible(true)]
    public class RecipientInfo
    {
        public string displayName { get; set; }
        public string emailAddress { get; set; }
    }

    [ComVisible(true)]
    public class OutlookHostObject
    {
        /// <summary>
        /// Upper bound in bytes for getAttachmentContent: 5 × 1024 × 1024 = 5,242,880. A file of
        /// exactly that size base64-encodes to 6,990,508 characters.
        /// </summary>
        private const long MAX_EXTRACT_SIZE = 5 * 1024 * 1024; // 5MB 限制

        // 获取当前活动检视器
        private Microsoft.Office.Interop.Outlook.Inspector GetActiveInspector()
        {
            // Turns any exception from ActiveInspector into null, so callers need only a null
            // check.
            try
            {
                return Globals.ThisAddIn.Application.ActiveInspector();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// An open inspector wins even when its item is not a mail: the as cast then gives null and
        /// the explorer selection is not consulted. This method calls ActiveInspector directly, so
        /// its exceptions reach the caller's catch, or the caller itself for the attachment
        /// methods.
        /// </summary>
        private MailItem GetCurrentMailItem()
        {
            // 先尝试从活动检视器获取
            Microsoft.Office.Interop.Outlook.Inspector inspector = Globals.ThisAddIn.Application.ActiveInspector();
            if (inspector != null)
            {
                return inspector.CurrentItem as MailItem;
            }

            // 如果没有活动检视器，尝试从资源管理器获取选中项
            var explorer = Globals.ThisAddIn.Application.ActiveExplorer();
            if (explorer != null && explorer.Selection.Count > 0)
            {
                // Selection is indexed from 1. Only the first selected item is used, and a
                // non-mail item gives null.
                return explorer.Selection[1] as MailItem;
            }

            return null;
        }

        /// <summary>
        /// Maps the active inspector to a label: an unsent mail gives "Compose" and a sent one
        /// "Read". No inspector or a non-mail item gives "Unknown", and any exception gives
        /// "Error".
        /// </summary>
        public string getMailWindowState()
        {
            try
            {
                Microsoft.Office.Interop.Outlook.Inspector inspector = GetActiveInspector();
                if (inspector == null)
                {
                    return "Unknown";
                }

                if (inspector.CurrentItem is MailItem mailItem)
                {
                    if (!mailItem.Sent)
                    {
                        return "Compose";
                    }

                    return "Read";
                }

                return "Unknown";
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in GetMailWindowState: " + ex.Message);
                return "Error";
            }
        }

        /// <summary>
        /// The mail found here is only checked for null and then saved, while the XML goes in
        /// through the active inspector's Word editor. With only an explorer selection the method
        /// therefore returns without change. It has no await, so it runs to completion before
        /// handing back its task.
        /// </summary>
        public async System.Threading.Tasks.Task insertOoxml(string value)
        {
            try
            {
                MailItem mailItem = GetCurrentMailItem();
                if (mailItem == null)
                {
                    return;
                }

                var inspector = GetActiveInspector();
                if (inspector == null)
                    return;

                var wordEditor = inspector.WordEditor as Microsoft.Office.Interop.Word.Document;
                if (wordEditor == null)
                    return;
                var selection = wordEditor.Application.Selection;

                if (selection != null)
                {
                    // 保存当前选择位置
                    var insertRange = selection.Range;

                    // 插入内容
                    insertRange.InsertXML(value);

                    // 获取插入后的新范围
                    var newRange = wordEditor.Range(insertRange.Start, insertRange.End);

                    // 选中新插入的内容
                    newRange.Select();

                    // 滚动到可见区域
                    wordEditor.Application.ActiveWindow.ScrollIntoView(newRange, true);
                }


                // Runs even when the Word selection was null, so the mail is then saved with
                // nothing inserted.
                mailItem.Save();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in insertOoxml: " + ex.Message);
            }
        }

        /// <summary>
        /// Inserts plain text at the active inspector's Word selection. The position is compared
        /// case-insensitively: "before" puts the text ahead of the selection, and any other value,
        /// including "after", puts it behind.
        /// </summary>
        public async System.Threading.Tasks.Task insertText(string value, string position)
        {
            try
            {
                MailItem mailItem = GetCurrentMailItem();
                if (mailItem == null)
                {
                    return;
                }

                // 使用Word编辑器插入内容
                var inspector = GetActiveInspector();
                if (inspector == null)
                    return;

                var wordEditor = inspector.WordEditor as Microsoft.Office.Interop.Word.Document;
                var selection = wordEditor?.Application.Selection;

                if (selection == null)
                {
                    return;
                }

                // A null position throws here. The catch below logs it, and nothing is inserted or
                // saved.
                switch (position.ToLower())
                {
                    case "after":
                        selection.InsertAfter(value);
                        break;
                    case "before":
                        selection.InsertBefore(value);
                        break;
                    default:
                        selection.InsertAfter(value);
                        break;
                }

                mailItem.Save();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in insertText: " + ex.Message);
            }
        }

        /// <summary>
        /// valuesJson is a JSON array of string arrays, one per row, for example
        /// [["a","b","c"],["d"]].
        /// </summary>
        public async System.Threading.Tasks.Task insertTable(string valuesJson)
        {
            try
            {
                MailItem mailItem = GetCurrentMailItem();
                if (mailItem == null)
                {
                    return;
                }

                // 解析二维数据
                var values = JsonConvert.DeserializeObject<string[][]>(valuesJson);
                if (values == null || values.Length == 0)
                {
                    return;
                }

                // 使用Word编辑器插入表格
                var inspector = GetActiveInspector();
                if (inspector == null)
                    return;

                var wordEditor = inspector.WordEditor as Microsoft.Office.Interop.Word.Document;
                var selection = wordEditor?.Application.Selection;

                if (selection == null)
                    return;

                // 创建表格
                int rowCount = values.Length;
                // The first row fixes the column count. With the example above the table is 2 × 3.
                // Longer later rows are cut to 3 cells, and shorter ones such as ["d"] leave their
                // remaining cells empty.
                int columnCount = values[0].Length;
                // The table is placed at the selection's range and auto-fits to the window width.
                var table = selection.Tables.Add(
                    selection.Range,
                    rowCount,
                    columnCount,
                    WdDefaultTableBehavior.wdWord9TableBehavior,
                    WdAutoFitBehavior.wdAutoFitWindow);

                // 填充数据
                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < Math.Min(columnCount, values[i].Length); j++)
                    {
                        // Word cells are indexed from 1, hence the +1 on both indices.
                        table.Cell(i + 1, j + 1).Range.Text = values[i][j];
                    }
                }

                // 设置表格样式
                table.Borders.Enable = 1;

                // 设置表头样式（如果有数据）
                if (rowCount > 0)
                {
                    // rowCount is at least 1 here because of the empty check above. Row 1 becomes
                    // a bold, light-gray header.
                    var headerRow = table.Rows[1];
                    headerRow.Range.Bold = 1;
                    headerRow.Range.Shading.BackgroundPatternColor = WdColor.wdColorGray15;
                }


                mailItem.Save();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in insertTable: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the Word selection's text with surrounding whitespace trimmed. It gives empty
        /// when there is no inspector, no Word editor or any exception.
        /// </summary>
        public async Task<string> getSelectedText()
        {
            try
            {
                var inspector = GetActiveInspector();
                if (inspector == null)
                {
                    return string.Empty;
                }

                var wordEditor = inspector.WordEditor as Microsoft.Office.Interop.Word.Document;
                if (wordEditor == null)
                {
                    return string.Empty;
                }

                var selection = wordEditor.Application.Selection;
                return selection?.Text.Trim() ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public async Task<string> getDocumentContent()
        {
            try
            {
                MailItem mailItem = GetCurrentMailItem();
                // Reads the plain-text Body, not the HTML, so a body of "  Hi\r\n" yields "Hi".
                // Any exception, including one from calling Trim on a null body, gives empty.
                if (mailItem != null)
                {
                    // 对于MailItem，"文档"内容就是邮件正文
                    return mailItem.Body.Trim() ?? string.Empty;
                }

                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only looks up the inspector and changes nothing in Outlook or Word.
        /// </summary>
        public void deselect()
        {
            try
            {
                var inspector = GetActiveInspector();
                if (inspector == null)
                {
                    return;
                }

                // 对于Word编辑器，不需要取消选中
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces the subject and saves. Any failure is swallowed without a log line.
        /// </summary>
        public async System.Threading.Tasks.Task setSubject(string title)
        {
            try
            {
                MailItem mailItem = GetCurrentMailItem();
                if (mailItem != null)
                {
                    mailItem.Subject = title;
                    mailItem.Save();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Prepends text to the body rather than replacing it, and type must equal "html" exactly
        /// to use HTMLBody. In plain mode, "Hi" before a body "Old" gives "Hi", a line break, then
        /// "Old". In HTML mode the new text and &lt;br/&gt; go in front of the existing markup
        /// string.
        /// </summary>
        public async System.Threading.Tasks.Task setBody(string text, string type)
        {
            try
            {
                MailItem mailItem = GetCurrentMailItem();
                if (mailItem != null)
                {
                    if (type == "html")
                    {
                        mailItem.HTMLBody = text + "<br/>" + mailItem.HTMLBody;
                    }
                    else
                    {
                        mailItem.Body = text + System.Environment.NewLine + mailItem.Body;
                    }

                    mailItem.Save();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error in setBody: {ex.Message}");
            }
        }

        public async System.Threading.Tasks.Task setToRecipients(string recipientsJson)
        {
            try
            {
                var recipients = JsonConvert.DeserializeObject<RecipientInfo[]>(recipientsJson);
                // A missing list or address is refused before the existing recipients are removed.
                if (recipients == null || recipients.Any(r => string.IsNullOrEmpty(r.emailAddress)))
                {
                    return;
                }

                MailItem mailItem = GetCurrentMailItem();
                if (mailItem != null)
                {
                    // Recipients is indexed from 1 and shifts down after each removal, so removing
                    // index 1 until Count is 0 empties it. This drops CC and BCC entries too, so
                    // call this before setCCRecipients or setBCCRecipients.
                    while (mailItem.Recipients.Count > 0)
                    {
                        mailItem.Recipients.Remove(1);
                    }

                    // An empty JSON array passes the check above, so the mail is left with no
                    // recipients at all.
                    foreach (var recipient in recipients)
                    {
                        Recipient newRecipient;
                        // A display name gives the form "Name <address>". Otherwise the bare
                        // address is added.
                        if (!string.IsNullOrEmpty(recipient.displayName))
                        {
                            newRecipient = mailItem.Recipients.Add($"{recipient.displayName} <{recipient.emailAddress}>");
                        }
                        else
                        {
                            newRecipient = mailItem.Recipients.Add(recipient.emailAddress);
                        }

                        newRecipient.Type = (int)OlMailRecipientType.olTo;
                    }

                    mailItem.Save();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Appends CC entries without removing existing ones or checking addresses. When a mail is
        /// found and the JSON is null, the foreach throws, and the catch swallows it so nothing is
        /// saved.
        /// </summary>
        public async System.Threading.Tasks.Task setCCRecipients(string recipientsJson)
        {
            try
            {
                var recipients = JsonConvert.DeserializeObject<RecipientInfo[]>(recipientsJson);
                MailItem mailItem = GetCurrentMailItem();
                if (mailItem != null)
                {
                    foreach (var recipient in recipients)
                    {
                        Recipient newRecipient;
                        if (!string.IsNullOrEmpty(recipient.displayName))
                        {
                            newRecipient = mailItem.Recipients.Add($"{recipient.displayName} <{recipient.emailAddress}>");
                        }
                        else
                        {
                            newRecipient = mailItem.Recipients.Add(recipient.emailAddress);
                        }

                        newRecipient.Type = (int)OlMailRecipientType.olCC;
                    }

                    mailItem.Save();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works like setCCRecipients but marks each new entry as BCC.
        /// </summary>
        public async System.Threading.Tasks.Task setBCCRecipients(string recipientsJson)
        {
            try
            {
                var recipients = JsonConvert.DeserializeObject<RecipientInfo[]>(recipientsJson);
                MailItem mailItem = GetCurrentMailItem();
                if (mailItem != null)
                {
                    foreach (var recipient in recipients)
                    {
                        Recipient newRecipient;
                        if (!string.IsNullOrEmpty(recipient.displayName))
                        {
                            newRecipient = mailItem.Recipients.Add($"{recipient.displayName} <{recipient.emailAddress}>");
                        }
                        else
                        {
                            newRecipient = mailItem.Recipients.Add(recipient.emailAddress);
                        }

                        newRecipient.Type = (int)OlMailRecipientType.olBCC;
                    }

                    mailItem.Save();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a JSON array of Inbox mails received within the last days days. With days = 7 at
        /// noon, the cutoff is noon seven days back. A negative value puts the cutoff in the
        /// future, so nothing matches.
        /// </summary>
        public async Task<string> getRecentEmails(int days = 7)
        {
            try
            {
                var session = Globals.ThisAddIn.Application.Session;
                var inbox = session.GetDefaultFolder(OlDefaultFolders.olFolderInbox) as Folder;

                if (inbox == null)
                {
                    return "[]";
                }

                var items = inbox.Items;
                if (items == null || items.Count == 0)
                {
                    return "[]";
                }

                var cutoffDate = DateTime.Now.AddDays(-days);
                var recentEmails = new List<Dictionary<string, object>>();

                // Items is indexed from 1. The loop visits every item from last to first and skips
                // with continue rather than break, so the result holds all recent mails whatever
                // order the folder keeps.
                for (int i = items.Count; i >= 1; i--)
                {
                    var item = items[i];

                    // Items that are not a MailItem are skipped.
                    if (!(item is MailItem mail))
                        continue;

                    // A failure while reading one mail is logged, and only that mail is left out.
                    try
                    {
                        if (mail.ReceivedTime < cutoffDate)
                            continue;

                        // Each entry carries the full plain body. receivedTime uses the round-trip
                        // "o" format, and hasAttachments is false when Attachments is null.
                        recentEmails.Add(new Dictionary<string, object>
                        {
                            { "entryId", mail.EntryID },
                            { "subject", mail.Subject ?? string.Empty },
                            { "senderName", mail.SenderName ?? string.Empty },
                            { "senderEmail", GetSenderSmtpAddress(mail) },
                            { "receivedTime", mail.ReceivedTime.ToString("o") },
                            { "hasAttachments", mail.Attachments?.Count > 0 },
                            { "body", mail.Body ?? string.Empty }
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Error processing mail in getRecentEmails: {ex.Message}");
                    }
                }

                return JsonConvert.SerializeObject(recentEmails);
            }
            catch (Exception e)
            {
                // A failure outside the per-mail try gives "[]", the same result as an empty
                // Inbox.
                Console.WriteLine($"Error in getRecentEmails: {e.Message}");
                return "[]";
            }
        }

        // 解析发件人 SMTP 地址，兼容 Exchange（EX）类型
        static string GetSenderSmtpAddress(MailItem mail)
        {
            try
            {
                if (mail == null) return string.Empty;
                string senderEmailType = mail.SenderEmailType;
                // An Exchange sender (type "EX" in any case) is resolved to its Exchange user's
                // primary SMTP address. If the sender or Exchange user is null, it falls through
                // to SenderEmailAddress.
                if (!string.IsNullOrEmpty(senderEmailType) && senderEmailType.ToUpperInvariant() == "EX")
                {
                    var sender = mail.Sender;
                    if (sender != null)
                    {
                        var exUser = sender.GetExchangeUser();
                        if (exUser != null)
                            return exUser.PrimarySmtpAddress ?? string.Empty;
                    }
                }
                return mail.SenderEmailAddress ?? string.Empty;
            }
            catch
            {
                // Any exception yields empty, so one unreadable sender does not drop the mail from
                // getRecentEmails.
                return string.Empty;
            }
        }

        /// <summary>
        /// Lists each attachment's FileName in the order Outlook gives, keeping duplicates, and
        /// returns an empty array when there is no mail. It has no try, so a COM exception reaches
        /// the caller.
        /// </summary>
        public string[] getAttachmentList()
        {
            var mailItem = GetCurrentMailItem();
            if (mailItem == null)
            {
                // 返回一个空的字符串数组
                return new List<string>().ToArray();
            }

            var attachmentList = new List<string>();
            foreach (Microsoft.Office.Interop.Outlook.Attachment attachment in mailItem.Attachments)
            {
                Console.WriteLine($"Found attachment: {attachment.FileName}");
                attachmentList.Add(attachment.FileName);
            }
            return attachmentList.ToArray();
        }

        /// <summary>
        /// 获取附件的内容（base64）。Outlook导出为本地临时文件。
        /// </summary>
        /// <param name="attachmentName">附件名称</param>
        /// <returns>附件内容字符串（base64）</returns>
        public async Task<string> getAttachmentContent(string attachmentName)
        {
            // Returns base64 of the first attachment whose FileName matches, ignoring case. It is
            // empty for no mail, no match, a file over 5MB or a failed export, so callers cannot tell
            // these apart.
            MailItem mailItem = GetCurrentMailItem();
            if (mailItem == null)
            {
                return string.Empty;
            }

            // The mail lookup and this loop sit outside any try, so their exceptions reach the
            // caller; only the export and read below are guarded.
            foreach (Microsoft.Office.Interop.Outlook.Attachment attachment in mailItem.Attachments)
            {
                // Attachments with a null FileName are passed over, and only the first match is
                // exported.
                if (attachment.FileName != null &&
                    attachment.FileName.Equals(attachmentName, StringComparison.OrdinalIgnoreCase))
                {
                    // 生成临时文件路径（移除不合法文件名字符）
                    string fileName = attachment.FileName;
                    char[] invalidChars = Path.GetInvalidFileNameChars();
                    foreach (char c in invalidChars)
                    {
                        // Each character not allowed in file names becomes '_', so the name can be
                        // joined onto the temp path.
                        fileName = fileName.Replace(c, '_');
                    }

                    // The GUID prefix keeps two exports of the same name, or of names sanitized to
                    // the same string, from sharing one file.
                    string tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + "_" + fileName);

                    try
                    {
                        // 按原生（未解码）方式导出文件
                        attachment.SaveAsFile(tempPath);

                        // A file over MAX_EXTRACT_SIZE is not read and gives an empty string.
                        if (new FileInfo(tempPath).Length > MAX_EXTRACT_SIZE)
                        {
                            // A 6 MB file has 6,291,456 bytes, which is more than 5,242,880, so it
                            // ends here. The finally block still runs and deletes it.
                            return string.Empty;
                        }

                        // 读取字节
                        byte[] bytes = File.ReadAllBytes(tempPath);
                        return Convert.ToBase64String(bytes);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"GetAttachmentText error: {ex.Message}");
                        return string.Empty;
                    }
                    finally
                    {
                        try
                        {
                            // Runs on every exit from the try, including both returns. A failed
                            // delete is ignored, so it cannot replace the result already chosen.
                            if (File.Exists(tempPath)) File.Delete(tempPath);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // 未找到指定附件
            return string.Empty;
        }
    }
}
