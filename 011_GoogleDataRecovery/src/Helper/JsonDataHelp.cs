/*
 * Keeps per-account backup history as JSON files in a hidden GoogleHistory folder under local
 * application data, one file per account holding a list of AccountData entries. AddHistoryJson
 * either creates that list or appends to it, and DelHistoryJson removes an entry and deletes the
 * file once the list is empty. AddSelectedJson records which category files exist in a backup
 * folder, and DelHistoryFile removes a backup folder, falling back to a cmd.exe rmdir. Most
 * methods log exceptions instead of throwing.
 */
using AppService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml;
using TS.Common.Helper;

namespace GoogleDataRecovery.Helper {
  public class JsonDataHelp {
    private static log4net.ILog logger = log4net.LogManager.GetLogger("JsonDataHelp");
    public static string sysPath = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Peldabex", "UltDataforAndroid", "GoogleHistory");

    /// <summary>
    /// FileMode.Create truncates any existing file, so this replaces rather than appends; the file
    /// is named "&lt;fileName&gt;.json" and the content ends with a newline.
    /// </summary>
    private static void SaveMyJson(string savePath, string fileName, string json) {
      var infoFs = new FileStream(Path.Combine(savePath, fileName + ".json"), FileMode.Create);
      using (var sw = new StreamWriter(infoFs)) {
        sw.WriteLine(json);
        sw.Close();
      }
    }

    /// <summary>
    /// Builds one UserSelected entry with the full path of each of the six category files found in
    /// savePath, leaving absent ones null, and writes it as a one-element array to
    /// selectedInfo.json in the same folder.
    /// </summary>
    public static void AddSelectedJson(string savePath) {
      try {
        List<UserSelected> selectedInfos = new List<UserSelected>();
        var user = new UserSelected();
        if (File.Exists(Path.Combine(savePath, "UserInfo.json"))) {
          user.UserInfo = Path.Combine(savePath, "UserInfo.json");
        }

        if (File.Exists(Path.Combine(savePath, "Contacts.json"))) {
          user.Contacts = Path.Combine(savePath, "Contacts.json");
        }

        if (File.Exists(Path.Combine(savePath, "Message.json"))) {
          user.Message = Path.Combine(savePath, "Message.json");
        }

        if (File.Exists(Path.Combine(savePath, "Call.json"))) {
          user.Call = Path.Combine(savePath, "Call.json");
        }

        if (File.Exists(Path.Combine(savePath, "Calendar.json"))) {
          user.Calendars = Path.Combine(savePath, "Calendar.json");
        }

        if (File.Exists(Path.Combine(savePath, "Wifi.json"))) {
          user.Wifi = Path.Combine(savePath, "Wifi.json");
        }

        selectedInfos.Add(user);
        string json = JsonConvert.SerializeObject(selectedInfos, Newtonsoft.Json.Formatting.Indented);
        SaveMyJson(savePath, "selectedInfo", json);
      }
      catch (Exception ex) {
        logger.Error("AddHistoryJson Exception===>" + ex.ToString());
      }
    }

    /// <summary>
    /// Appends to &lt;accountName&gt;.json when it exists, otherwise creates it with this single
    /// entry; the folder is created and marked hidden only when it is first made. dirPath is the
    /// backup folder measured for size and time, and jsonName becomes HistoryJson.
    /// </summary>
    public static void AddHistoryJson(string dirPath, string jsonName, string accountName, bool isShow) {
      try {
        if (!Directory.Exists(sysPath)) {
          Directory.CreateDirectory(sysPath);
          File.SetAttributes(sysPath, FileAttributes.Hidden);
        }

        if (File.Exists(Path.Combine(sysPath, accountName + ".json"))) {
          AddAccountJson(sysPath, dirPath, jsonName, accountName, isShow);
        }
        else {
          WritingAccountJson(sysPath, dirPath, jsonName, accountName, isShow);
        }
      }
      catch (Exception ex) {
        logger.Error("AddHistoryJson Exception===>" + ex.ToString());
      }
    }

    public static void WritingAccountJson(string savePath, string dirPath, string jsonName, string accountName, bool isShowContact) {
      try {
        // Size is the sum of the files directly in dirPath, with subfolders not counted; e.g.
        // files of 100 and 250 bytes give 350.
        long fileSize = 0;
        var directInfo = new DirectoryInfo(dirPath);
        foreach (var fileInfo in directInfo.GetFiles()) {
          fileSize += fileInfo.Length;
        }

        List<AccountData> accountDataList = new List<AccountData>();
        var jsonData = new AccountData();
        jsonData.Name = accountName;
        // Minute precision, so DelHistoryJson must be passed this same formatted string to match
        // the entry.
        jsonData.Time = directInfo.CreationTime.ToString("yyyy/MM/dd HH:mm");
        jsonData.Size = fileSize;
        jsonData.HistoryJson = jsonName;
        jsonData.IsContactsShow = isShowContact;
        accountDataList.Add(jsonData);
        var json = JsonConvert.SerializeObject(accountDataList, Newtonsoft.Json.Formatting.Indented);
        SaveMyJson(savePath, accountName, json);
      }
      catch (Exception ex) {
        logger.Error("WritingAccountJson Exception===>" + ex.ToString());
      }
    }

    public static void AddAccountJson(string savePath, string dirPath, string jsonName, string accountName, bool isShowContact) {
      try {
        long fileSize = 0;
        var directInfo = new DirectoryInfo(dirPath);
        foreach (var fileInfo in directInfo.GetFiles()) {
          fileSize += fileInfo.Length;
        }

        string accountJsonPath = Path.Combine(savePath, accountName + ".json");
        // An empty file deserializes to null and the Add below throws, which is caught and logged,
        // leaving the file unchanged.
        List<AccountData> accountDataList = JsonHelper<List<AccountData>>.JsonToObject(accountJsonPath);
        var jsonData = new AccountData();
        jsonData.Name = accountName;
        jsonData.Time = directInfo.CreationTime.ToString("yyyy/MM/dd HH:mm");
        jsonData.Size = fileSize;
        jsonData.HistoryJson = jsonName;
        jsonData.IsContactsShow = isShowContact;
        accountDataList.Add(jsonData);
        JsonHelper<List<AccountData>>.ObjectToJson(accountDataList, accountJsonPath);
      }
      catch (Exception ex) {
        logger.Error("AddJsonAccount Exception===>" + ex.ToString());
      }
    }

    /// <summary>
    /// Removes the first entry whose name, size, time string and HistoryJson all equal the
    /// arguments; with no match the list is rewritten unchanged. When the last entry goes, the
    /// account file is deleted rather than left as an empty array.
    /// </summary>
    public static void DelHistoryJson(string accountName, long dataSize, string dataTime, string jsonPath) {
      try {
        string accountJsonPath = Path.Combine(sysPath, accountName + ".json");
        List<AccountData> accountDataList = JsonHelper<List<AccountData>>.JsonToObject(accountJsonPath);
        foreach (var item in accountDataList) {
          if (item.Name == accountName && item.Size == dataSize && item.Time == dataTime && item.HistoryJson == jsonPath) {
            accountDataList.Remove(item);
            // Leaving the loop right after Remove is required, because continuing a foreach over a
            // modified List throws.
            break;
          }
        }

        if (accountDataList.Count > 0) {
          JsonHelper<List<AccountData>>.ObjectToJson(accountDataList, accountJsonPath);
        }
        else {
          File.Delete(accountJsonPath);
        }
      }
      catch (Exception ex) {
        logger.Error("DelHistoryJson Exception===>" + ex.ToString());
      }
    }

    /// <summary>
    /// Deletes the whole folder that contains filePath, not only the file; on failure the exception
    /// is logged and a cmd rmdir is tried on that folder.
    /// </summary>
    public static void DelHistoryFile(string filePath) {
      string dirPath = string.Empty;
      try {
        dirPath = Path.GetDirectoryName(filePath);
        if (Directory.Exists(dirPath)) {
          DiskHelper.DeleteDirectory(dirPath);
        }
      }
      catch (Exception ex) {
        logger.Error("DelHistoryFile Exception===>" + ex.ToString());
        CmdDelDir(dirPath);
      }
    }

    /// <summary>
    /// cmd dell file
    /// </summary>
    public static void CmdDelDir(string fullPath) {
      try {
        // The path is wrapped in double quotes in the command, so a path that itself contains a
        // quote is skipped.
        if (fullPath != null && fullPath.Contains("\"")) {
          return;
        }

        string currentResult = null;
        RunCmd("rmdir /s/q \"" + fullPath + "\"", out currentResult);
      }
      catch (Exception ex) {
        logger.Error("CmdDelDir:" + ex.ToString());
      }
    }

    /// <summary>
    /// Run CMD.EXE commands
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="output"></param>
    public static void RunCmd(string cmd, out string output) {
      // Trailing ampersands are trimmed and "&exit" is appended so the shell ends after the
      // command and ReadToEnd can return; e.g. "dir &" becomes "dir &exit".
      cmd = cmd.Trim().TrimEnd('&') + "&exit";

      using (System.Diagnostics.Process p = new System.Diagnostics.Process()) {
        string targetDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System), "cmd.exe");
        p.StartInfo.FileName = "cmd.exe";
        // The outer cmd.exe runs the system folder's cmd.exe under /c, and the command reaches
        // that inner shell through redirected standard input.
        p.StartInfo.Arguments = "/c " + targetDir;

        p.StartInfo.UseShellExecute = false;
        p.StartInfo.RedirectStandardError = true;
        p.StartInfo.RedirectStandardInput = true;
        p.StartInfo.RedirectStandardOutput = true;
        p.StartInfo.CreateNoWindow = true;
        p.StartInfo.Verb = "RunAs";

        p.Start();
        // Error output is drained in the background so a full error buffer cannot stall the child.
        p.BeginErrorReadLine();
        p.StandardInput.WriteLine(cmd);
        p.StandardInput.AutoFlush = true;
        output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        p.Close();
      }
    }

    /// <summary>
    /// Removes the first element whose Name, Time and Size match, comparing each as text, so
    /// dataSize must equal the serialized number, e.g. "1024". FileShare.ReadWrite lets SaveMyJson
    /// recreate the file while this read handle is open. Parse errors are swallowed without
    /// logging, but a failure to open the file throws.
    /// </summary>
    public static void DelJsonAccount(string savePath, string accountName, string dataSize, string dataTime) {
      using (var fs = new FileStream(Path.Combine(savePath, accountName + ".json"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      using (var sr = new StreamReader(fs)) {
        try {
          Newtonsoft.Json.Linq.JArray jarr = (Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject(sr.ReadToEnd());
          if (jarr.Count > 0) {
            for (int i = 0; i < jarr.Count; i++) {
              if (jarr[i]["Name"].ToString() == accountName && jarr[i]["Time"].ToString() == dataTime && jarr[i]["Size"].ToString() == dataSize) {
                jarr.Remove(jarr[i]);
                break;
              }
            };
          }

          string json = jarr.ToString();
          SaveMyJson(savePath, accountName, json);
        }
        catch (Exception) {
          return;
        }
      }
    }
  }

  /// <summary>
  /// Which category files exist in a backup folder, each as a full path or null; Calendars comes
  /// from Calendar.json.
  /// </summary>
  public class UserSelected {
    public string UserInfo { get; set; }

    public string Contacts { get; set; }

    public string Message { get; set; }

    public string Call { get; set; }

    public string Calendars { get; set; }

    public string Wifi { get; set; }
  }

  /// <summary>
  /// One history entry in an account's list; DelHistoryJson identifies an entry by Name, Size, Time
  /// and HistoryJson together.
  /// </summary>
  public class AccountData
    {
    /// <summary>
    /// account name
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// creation time of the data folder
    /// </summary>
    public string Time { get; set; }

    /// <summary>
    /// the account data size
    /// </summary>
    public long Size { get; set; }

    public string HistoryJson { get; set; } // the path of the history

    public bool IsContactsShow { get; set; }
  }
}
