/*
 * Links project types to their file extensions in both directions, using fixed three-letter
 * extensions and separate export extensions for two of the types.
 */
using System;
using System.IO;

namespace AlneLor.Data {
  public static class DefaultExtensions {
    public const string GEDOREC      = ".sgr";
    public const string VORSYS       = ".svs";
    public const string VORSYSEXPORT = ".sve";
    public const string GEDOTRACK    = ".sgt";
    public const string GEDOIMS      = ".sis";
    public const string GEDOIMSEXPORT= ".sie";
    public const string TRACKSURVEY  = ".sts";

    public static string GetDefaultExtension (ProjectType type) {
      string  ext = "";
      // VORSYS has no case here, so it gets an empty string, as does any other type not listed.
      switch (type) {
      case ProjectType.GEDOREC:   ext = GEDOREC;     break;
      case ProjectType.GEDOTRACK: ext = GEDOTRACK;   break;
      case ProjectType.GEDOIMS:   ext = GEDOIMS;     break;
      case ProjectType.TRACKSURVEY: ext = TRACKSURVEY; break;
      }
      return ext;
    }

    public static ProjectType GetProjectTypeByExtension(string filename) {
      ProjectType type = ProjectType.GEDOREC;
      string      ext  = Path.GetExtension(filename).ToLower();
      // Only a dot plus three letters is checked; the switch on the last letter picks which
      // constants to compare. For example, ".SVE" becomes ".sve", then 'e', then VORSYS. Unmatched
      // names stay GEDOREC.
      if (!String.IsNullOrEmpty(ext) && ext.Length == 4) {
        switch (ext[3]) {
        case 'r':
          if (ext == GEDOREC)            type = ProjectType.GEDOREC;
          break;
        case 's':
          if (ext == VORSYS)             type = ProjectType.VORSYS;
          else if (ext == GEDOIMS)       type = ProjectType.GEDOIMS;
          else if (ext == TRACKSURVEY)   type = ProjectType.TRACKSURVEY;
          break;
        case 't':
          if (ext == GEDOTRACK)          type = ProjectType.GEDOTRACK;
          break;
        case 'e':
          if (ext == VORSYSEXPORT)       type = ProjectType.VORSYS;
          else if (ext == GEDOIMSEXPORT) type = ProjectType.GEDOIMS;
          break;
        }
      }
      return type;
    }
  }
}
