/*
 * Works out the paths for one project: the target file, and optionally a numbered temporary
 * working copy beside it. Init splits the path, counts the existing "*-Base.ext" files to choose
 * the next temporary number, and fixes ActivePath. HasRecovery reports leftover copies while the
 * target is unchanged. GetTempFileName builds a separate ".WorkingInPlease-" name.
 */
using System;


using System.IO;

internal class WorkingCopyFiles {
  private string  _Directory;
  private string  _Extension;
  private string  _BaseName;
  private string  _ActivePath;
  private string  _InitialTargetPath;
  private bool    _IsNew;
  private string  _TargetPath;
  private string  _TempPath;
  private int     _TempCount;

  public WorkingCopyFiles() {
    Init("", false);
  }

  public WorkingCopyFiles(string filePath, bool workingCopy) {
    Init(filePath, workingCopy);
  }

  public bool IsNew {
    get {
      return _IsNew;
    }
    set {
      _IsNew = value;
    }
  }

  public string TargetPath {
    get {
      return _TargetPath;
    }
    set {
      _TargetPath = value;
    }
  }
  public string TempPath {
    get {
      return _TempPath;
    }
    set {
      _TempPath = value;
    }
  }
  public string ActivePath {
    get {
      return _ActivePath;
    }
  }
  public int TempCount {
    get {
      return _TempCount;
    }
    set {
      _TempCount = value;
    }
  }

  public bool HasRecovery {
    get {
      // True only while temporary files exist and TargetPath still equals the path given to Init;
      // changing TargetPath, as SaveAs does, clears it.
      return TempCount > 0 && _InitialTargetPath == TargetPath;
    }
  }

  public string BaseName {
    get {
      return _BaseName;
    }
  }

  private void UpdateTempPath() {
    string  num = TempCount.ToString();
    // The current count becomes the new number, so with zero leftovers the temporary file is
    // "~-0-Base.ext" and with two it is "~-2-Base.ext".
    string  fileWithExtension = "~-" + num + "-" + _BaseName + _Extension;
    TempPath = Path.Combine(_Directory, fileWithExtension);
  }

  public static string GetTempFileName(string filepath) {
    string   newFileWithExtension = ".WorkingInPlease-" + Path.GetFileNameWithoutExtension(filepath) + Path.GetExtension(filepath);

    return Path.Combine(Path.GetDirectoryName(filepath), newFileWithExtension);
  }

  private void UpdateTempCount() {
    // Counts every file in the folder that ends with "-Base.ext", including any leftover temporary
    // copies; the target itself has no hyphen before its base name and is not counted.
    string   fileWithExtension = "*-" + _BaseName + _Extension;
    string[] filenames         = Directory.GetFiles(_Directory, fileWithExtension);

    TempCount = filenames.Length;
  }

  private void Init(string filePath, bool workingCopy) {
    TempPath  = "";
    TempCount = 0;
    IsNew     = false;
    if (!String.IsNullOrEmpty(filePath)) {
      _Directory         = Path.GetDirectoryName(filePath);
      _Extension         = Path.GetExtension(filePath);
      _BaseName          = Path.GetFileNameWithoutExtension(filePath);
      TargetPath         = filePath;
      IsNew              = !File.Exists(TargetPath);
      if (workingCopy) {
        UpdateTempCount();
        UpdateTempPath();
      }
    } else {
      _Directory         = "";
      _Extension         = "";
      _BaseName          = "";
      TargetPath         = "";
    }
    _InitialTargetPath = TargetPath;
    // Without a working copy TempPath stays empty, so ActivePath is the target, or empty when no
    // path was given.
    _ActivePath        = TempPath.Length > 0 ? TempPath : TargetPath;
  }
}
