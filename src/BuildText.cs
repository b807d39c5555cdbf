/*
 * Adds a build number to the attached Text. Outside the Windows editor, Start first (in the editor
 * only) runs git to count commits and rewrites Resources/version.txt with the result. It then
 * loads the "version" text asset and appends its text to the label. In the Windows editor, Start
 * returns before both steps and the label is left as it is. In a player build only the read runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Diagnostics;

[RequireComponent(typeof(Text))]
public class BuildText : MonoBehaviour
{
  private string _filePath;
  private Text _text;
  private TextAsset _asset;
  private StreamWriter _writer;
  private string _strCommitCount = string.Empty;

  public void Start()
  {
    _filePath = Application.dataPath + "/Resources/version.txt";

    _text = GetComponent<Text>();

    if (Application.platform == RuntimePlatform.WindowsEditor) {
      return;
    }

    if (Application.isEditor) {
      _updateBuildFromGit();
    }

    _readBuildNumberFromFlatFile();
  }

  public string _getCommitCountFromGit()
  {
    var process = new Process();

    if (Application.platform == RuntimePlatform.WindowsEditor) {
      process.StartInfo.FileName = @"C:\Program Files\Git\git-bash.exe";
    } else {
      process.StartInfo.FileName = @"/usr/bin/git";
    }
    // Counts the commits reachable from master and from all refs, run from the project root one
    // folder above Assets.
    process.StartInfo.Arguments = @"rev-list master --all --count";
    process.StartInfo.WorkingDirectory = Application.dataPath + "/../";
    process.StartInfo.RedirectStandardOutput = true;
    process.StartInfo.UseShellExecute = false;
    process.Start();
    // Reading all of the output before WaitForExit keeps a full output pipe from blocking the
    // child process. The count keeps git's trailing newline.
    _strCommitCount = process.StandardOutput.ReadToEnd();
    process.WaitForExit();
    process.Dispose();

    if (string.IsNullOrEmpty(_strCommitCount)) {
      UnityEngine.Debug.LogError("UNABLE TO GET BRANCH COMMIT COUNT");
    }

    return _strCommitCount;
  }

  private void _readBuildNumberFromFlatFile()
  {
    try {
      var asset = Resources.Load("version") as TextAsset;
      // If the asset is missing, asset is null and .text throws. The catch logs it, and
      // _strCommitCount keeps any value git set earlier.
      _strCommitCount = asset.text;
    } catch (Exception e) {
      UnityEngine.Debug.LogError(e.Message);
    }

    if (!string.IsNullOrEmpty(_strCommitCount)) {
      // Rich-text size tag; with count 412 this appends "Build #412" on a new line.
      _text.text += "\n <size=100>Build #" + _strCommitCount + "</size>";
    }
  }

  private void _writeToFile(string newBuildNumber)
  {
    if (File.Exists(_filePath)) {
      File.Delete(_filePath);
    }

    _writeBuildNumberToFlatFile(newBuildNumber);
  }

  private void _writeBuildNumberToFlatFile(string newBuildNumber)
  {
    using (var sw = File.CreateText(_filePath)) {
      sw.WriteLine(newBuildNumber);
    }
  }

  private void _updateBuildFromGit()
  {
    var strCommitCount = _getCommitCountFromGit();
    if (!string.IsNullOrEmpty(strCommitCount)) {
      _writeToFile(strCommitCount);
    }
  }
}
