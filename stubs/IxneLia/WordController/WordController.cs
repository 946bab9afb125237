// Stand-in for Microsoft Word automation: documents are plain files, printing puts a copy in a
// spool folder per printer, and macros are the names listed in the Macros setting.
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using IxneLia.SharedCode;
using IxneLia.SharedCodeCS.Util;

namespace IxneLia.WordController
{
  public class WordController
  {
    /// <summary>The formats documents can be saved in; RTF is format 0, the default.</summary>
    public enum SaveFormat { wdFormatRTF, wdFormatDocument, wdFormatText }

    private static readonly string[] formatNames = { "Rich Text Format (*.rtf)", "Word Document (*.doc)", "Plain Text (*.txt)" };
    private static readonly string[] formatExtensions = { "rtf", "doc", "txt" };

    /// <summary>The document opened by openDocument, on which macros run.</summary>
    private string activeDocument = null;

    /// <summary>Format id to display text, as listed by the Export task editor.</summary>
    public Hashtable getFileFormats()
    {
      Hashtable formats = new Hashtable();
      for (int i = 0; i < formatNames.Length; i++)
        formats.Add(i, formatNames[i]);
      return formats;
    }

    /// <summary>Saves a copy of the document as directory/newBaseName.ext, ext given by the format.</summary>
    public void saveDocumentAs(string fileName, string newBaseName, string directory, int wordFormat, bool overwrite)
    {
      string target = Path.Combine(directory, newBaseName + "." + formatExtensions[wordFormat]);
      File.Copy(fileName, target, overwrite);
    }

    /// <summary>The first printer of the Printers setting, or "" when there is none.</summary>
    public string getActivePrinter()
    {
      ArrayList printers = WindowsUtil.getPrinterNames();
      return printers.Count > 0 ? (string)printers[0] : "";
    }

    /// <summary>
    /// Prints by copying the document into the printer's spool folder (PrintSpool/printer name).
    /// An empty printer name means the active printer; an unknown printer fails as Word does.
    /// </summary>
    public void printDocument(string fileName, bool background, string printerName)
    {
      if (printerName == "")
        printerName = getActivePrinter();
      if (printerName == "" || !WindowsUtil.getPrinterNames().Contains(printerName))
        throw new COMException("There is no printer named '" + printerName + "'.");

      string spool = Path.Combine(StubSettings.GetPath("PrintSpool", "Spool"), printerName);
      Directory.CreateDirectory(spool);
      string job = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Path.GetFileName(fileName);
      File.Copy(fileName, Path.Combine(spool, job), true);
    }

    public void openDocument(string fileName)
    {
      activeDocument = fileName;
    }

    /// <summary>Closes the document. Macros do not change the file, so there is nothing to save.</summary>
    public void closeDocument(string fileName)
    {
      if (activeDocument == fileName)
        activeDocument = null;
    }

    public void closeDocuments()
    {
      activeDocument = null;
    }

    /// <summary>Runs a macro named in the Macros setting on the open document; it is only logged.</summary>
    public void callApplicationMacro(string macroName)
    {
      if (Array.IndexOf(StubSettings.GetList("Macros"), macroName) < 0)
        throw new Exception("Unable to run the macro '" + macroName + "': it does not exist.");
      Log.logEvent("Macro " + macroName + " run on " + activeDocument);
    }

    /// <summary>Creates a document from a template and saves it at newDocumentPath.</summary>
    public void newDocument(string templatePath, string newDocumentPath)
    {
      File.Copy(templatePath, newDocumentPath, true);
    }

    /// <summary>
    /// Fills the bookmarks of a document made from a text template, where a bookmark is written
    /// as its name in brackets, e.g. [TASK_LIST_NAME].
    /// </summary>
    public void setDocumentBookmarks(string documentPath, Hashtable bookmarks)
    {
      string text = File.ReadAllText(documentPath);
      foreach (DictionaryEntry bookmark in bookmarks)
        text = text.Replace("[" + bookmark.Key + "]", (string)bookmark.Value);
      File.WriteAllText(documentPath, text);
    }
  }
}
