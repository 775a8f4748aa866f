/*
 * Moves a named object's text between a local file and the remote side through the manager's
 * command channel. Export reads the file LocalDir + name + "." + Extension and sends it with the
 * first export command, then sends each further numbered ExportCommand attribute on its own.
 * Import only sends the request. The reply arrives later in DecodeResponse, which writes it to the
 * same local file through SaveLocal. File errors are shown in a message box instead of being
 * thrown.
 */
using System;
using System.IO;

namespace LorroZa
{
  internal class VelnonorImportItem : VelnonorItem
  {
    private string myObjectName;

    public VelnonorImportItem(string strName, VelnonorItem fiParent)
      : base("VelnonorImportItem", strName + "ImportItem", fiParent)
    {
      myObjectName = strName;

      // LocalDir is joined directly to the file name, so it must end with a path separator.
      SetAttribute("LocalDir", "c:\\");
    }
    public void Export()
    {
      string sLocalDir = GetAttribute("LocalDir");
      string sExtension = GetAttribute("Extension");
      string sFilename = sLocalDir + myObjectName + "." + sExtension;
      // Fixed buffer, so at most 650000 characters of the file are read and sent.
      char[] cPList = new char[650000];

      try
      {
        FileStream fsFile = File.Open(sFilename, FileMode.Open, FileAccess.Read);
        using (StreamReader srFile = new StreamReader(fsFile))
        {
          srFile.Read(cPList, 0, 650000);
          srFile.Close();
        }
      }
      catch (Exception e)
      {
        System.Windows.Forms.MessageBox.Show(e.Message);
        return;
      }

      string strExport = new String(cPList);
      string strShortMsg = GetAttribute("ExportCommand0");
      int i = 1;

      // Unfilled buffer slots stay '\0'; removing them leaves only the file text, e.g. a
      // 1000-character file sheds 649000 of them.
      strExport = strExport.Replace("\0", "");

      // Runs until a command attribute reads empty. Only the first pass (ExportCommand0) carries
      // the file contents and uses the id "Export". Later passes use their command name as the id,
      // so their replies fall outside the Export and Import cases of DecodeResponse.
      while (strShortMsg != "")
      {
        if (i == 1)
        {
          FMng.FComm.SendCommand(ItemName, "Export", "VELNONOR.0." + myObjectName + "." + strShortMsg + " " + strExport);
        }
        else
        {
          FMng.FComm.SendCommand(ItemName, strShortMsg, "VELNONOR.0." + myObjectName + "." + strShortMsg);
        }
        // i is incremented after the read, so the loop fetches ExportCommand1, ExportCommand2 and
        // so on in turn.
        strShortMsg = GetAttribute("ExportCommand" + i.ToString());
        i++;
      }
    }
    public void Import()
    {
      string strShortMsg = GetAttribute("ImportCommand0");
      // The reply comes back tagged "Import", which DecodeResponse routes to SaveLocal.
      FMng.FComm.SendCommand(ItemName, "Import", "VELNONOR.0." + myObjectName + "." + strShortMsg);
    }
    private void SaveLocal(string strImport)
    {
      string sLocalDir = GetAttribute("LocalDir");
      string sExtension = GetAttribute("Extension");
      string sFilename = sLocalDir + myObjectName + "." + sExtension;

      try
      {
        // The directory is created on demand; FileMode.Create then replaces any existing file.
        if (!Directory.Exists(sLocalDir))
        {
          Directory.CreateDirectory(sLocalDir);
        }

        FileStream fsFile = File.Open(sFilename, FileMode.Create, FileAccess.Write);
        using (StreamWriter swFile = new StreamWriter(fsFile))
        {
          swFile.Write(strImport);
          swFile.Close();
        }

        System.Windows.Forms.MessageBox.Show(myObjectName + " saved!");
      }
      catch (Exception e)
      {
        System.Windows.Forms.MessageBox.Show(e.Message);
        FMng.StatusMsg(myObjectName, e.Message);
      }
    }
    public override void DecodeResponse(string strId, string strResponse)
    {
      switch (strId)
      {
        case "Export":
          // Export replies are only shown as a status message.
          FMng.StatusMsg(myObjectName, strResponse);
          break;
        case "Import":
          // A final line containing VELNONOR is cut off, keeping the newline before it, so it is not
          // saved into the file.
          int i = strResponse.LastIndexOf('\n');
          if (i >= 0)
          {
            string strShortMsg = strResponse.Substring(i);
            if (strShortMsg.Contains("VELNONOR")) strResponse = strResponse.Substring(0, i + 1);
          }

          SaveLocal(strResponse);
          break;
      }
    }
  }
}
