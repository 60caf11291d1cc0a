// Stand-in for Outlook (Microsoft.Office.Interop.Outlook), which can't be had here: only the
// members that the add-in calls, keeping the mailbox state that the add-in reads and changes.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderInbox = 6 }

    public enum OlMailRecipientType { olTo = 1, olCC = 2, olBCC = 3 }

    /// <summary>A list indexed from 1, as Outlook's collections are.</summary>
    public class OneBasedList<T> : List<T>
    {
        /// <summary>
        /// Indexing starts at 1 only through this type; used as a List&lt;T&gt; it counts from 0,
        /// unlike Outlook's collections.
        /// </summary>
        public new T this[int index] => base[index - 1];
    }

    public class Application
    {
        public Inspector Inspector { get; set; }
        public Explorer Explorer { get; set; } = new Explorer();
        public NameSpace Session { get; set; } = new NameSpace();

        public Inspector ActiveInspector() => Inspector;

        public Explorer ActiveExplorer() => Explorer;
    }

    /// <summary>An open mail window: its item, and Word's editor on the item's body.</summary>
    public class Inspector
    {
        public Inspector(MailItem currentItem, int selectionStart = 0, int selectionEnd = 0)
        {
            CurrentItem = currentItem;
            WordEditor = new Word.Document(currentItem, selectionStart, selectionEnd);
        }

        public object CurrentItem { get; set; }
        public object WordEditor { get; }
    }

    public class Explorer
    {
        public OneBasedList<MailItem> Selection { get; set; } = new OneBasedList<MailItem>();
    }

    public class NameSpace
    {
        public Folder Inbox { get; set; } = new Folder();

        public Folder GetDefaultFolder(OlDefaultFolders folder) => folder == OlDefaultFolders.olFolderInbox ? Inbox : null;
    }

    public class Folder
    {
        public OneBasedList<MailItem> Items { get; set; } = new OneBasedList<MailItem>();
    }

    public class MailItem
    {
        public string EntryID { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; } = string.Empty;
        public string HTMLBody { get; set; } = string.Empty;
        public bool Sent { get; set; }
        public bool Saved { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public string SenderEmailType { get; set; }
        public AddressEntry Sender { get; set; }
        public DateTime ReceivedTime { get; set; }
        public Recipients Recipients { get; set; } = new Recipients();
        public List<Attachment> Attachments { get; set; } = new List<Attachment>();

        /// <summary>
        /// Saved is a plain flag here that Save sets and nothing clears; in Outlook, Save writes
        /// the item to its store, and Saved is read-only and turns false when the item changes.
        /// </summary>
        public void Save() => Saved = true;
    }

    public class Recipient
    {
        public string Name { get; set; }
        public int Type { get; set; }
    }

    public class Recipients : OneBasedList<Recipient>
    {
        public Recipient Add(string name)
        {
            var recipient = new Recipient { Name = name };
            Add(recipient);
            return recipient;
        }

        public void Remove(int index) => RemoveAt(index - 1);
    }

    public class Attachment
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }

        public void SaveAsFile(string path) => File.WriteAllBytes(path, Content);
    }

    public class AddressEntry
    {
        public ExchangeUser ExchangeUser { get; set; }

        public ExchangeUser GetExchangeUser() => ExchangeUser;
    }

    public class ExchangeUser
    {
        public string PrimarySmtpAddress { get; set; }
    }
}
