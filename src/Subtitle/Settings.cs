/*
 * Keeps editor preferences in the current user's registry under a subkey named from a shared root
 * plus SubtitleEditor: image folder, subtitle folder, separator string, and font family and size.
 * Each Save method creates or opens that key, writes, closes it and returns true; any exception
 * closes the key if it was opened and returns false. Each Get method opens the key read-only. If
 * the key is missing, OpenSubKey gives null, the following GetValue throws, and the catch returns
 * a fallback: an empty string for folders, null for the separator, the system default font for the
 * font.
 */
using Microsoft.Win32;
using System.Drawing;
using CMCCommon;

namespace Subtitle {
  public static class Settings {

    #region Local Machine Specific

    private const string REGISTRY_FIELD_SEPARATOR = "SeparatorString";
    private const string REGISTRY_FIELD_FONTFAMILY = "FontFamily";
    private const string REGISTRY_FIELD_FONTSIZE = "FontSize";
    private const string REGISTRY_FIELD_SUBTITLEFOLDER = "SubtitleFolder";
    private const string REGISTRY_FIELD_IMAGEFOLDER = "ImageFolder";

    /// <summary>
    /// The path is rebuilt from the shared root on every access.
    /// </summary>
    private static string REGISTRY_ROOTKEY
    {
      get{ return CMCCommonDefs.GetSharedComponentsRegistryRoot() + "\\SubtitleEditor"; } 
    }

    public static bool SaveImageFolder(string a_Folder) {
      RegistryKey key = null;
      try {
        // CreateSubKey opens the key if it exists and creates it otherwise, so saving works on
        // first run.
        key = Registry.CurrentUser.CreateSubKey(REGISTRY_ROOTKEY);
        key.SetValue(REGISTRY_FIELD_IMAGEFOLDER, a_Folder);
        key.Close();
        return true;
      } catch {
        // The key is closed here only if the exception came after it was opened.
        if (key != null) {
          key.Close();
        }
        return false;
      }
    }

    public static bool SaveSubtitleFolder(string a_Folder) {
      RegistryKey key = null;
      try {
        key = Registry.CurrentUser.CreateSubKey(REGISTRY_ROOTKEY);
        key.SetValue(REGISTRY_FIELD_SUBTITLEFOLDER, a_Folder);
        key.Close();
        return true;
      } catch {
        if (key != null) {
          key.Close();
        }
        return false;
      }
    }

    public static bool SaveSeparatorString(string a_Separator) {
      RegistryKey key = null;
      try {
        key = Registry.CurrentUser.CreateSubKey(REGISTRY_ROOTKEY);
        key.SetValue(REGISTRY_FIELD_SEPARATOR, a_Separator);
        key.Close();
        return true;
      } catch {
        if (key != null) {
          key.Close();
        }
        return false;
      }
    }

    public static string GetSubtitleFolder() {
      RegistryKey key = null;
      try {
        key = Registry.CurrentUser.OpenSubKey(REGISTRY_ROOTKEY, false);
        // When the key exists but the value does not, GetValue returns null, so this returns null
        // rather than the empty-string fallback.
        string fld = (string)key.GetValue(REGISTRY_FIELD_SUBTITLEFOLDER);
        key.Close();
        return fld;
      } catch {
        if (key != null) {
          key.Close();
        }
        return "";
      }
    }

    public static string GetImageFolder() {
      RegistryKey key = null;
      try {
        key = Registry.CurrentUser.OpenSubKey(REGISTRY_ROOTKEY, false);
        string fld = (string)key.GetValue(REGISTRY_FIELD_IMAGEFOLDER);
        key.Close();
        return fld;
      } catch {
        if (key != null) {
          key.Close();
        }
        return "";
      }
    }

    public static string GetSeparatorString() {
      RegistryKey key = null;
      try {
        key = Registry.CurrentUser.OpenSubKey(REGISTRY_ROOTKEY, false);
        string sep = (string)key.GetValue(REGISTRY_FIELD_SEPARATOR);
        key.Close();
        return sep;
      } catch {
        if (key != null) {
          key.Close();
        }
        // On failure the separator getter returns null, unlike the folder getters, which return an
        // empty string.
        return null;
      }
    }

    public static bool SaveFont(Font a_Font) {
      RegistryKey key = null;
      try {
        string name = a_Font.Name;
        float size = a_Font.Size;
        key = Registry.CurrentUser.CreateSubKey(REGISTRY_ROOTKEY);
        key.SetValue(REGISTRY_FIELD_FONTFAMILY, name);
        // The float size is stored through its string form, which GetFont reads back with
        // float.Parse.
        key.SetValue(REGISTRY_FIELD_FONTSIZE, size);
        key.Close();
        return true;
      } catch {
        if (key != null) {
          key.Close();
        }
        return false;
      }
    }

    public static Font GetFont() {
      RegistryKey key = null;
      try {
        key = Registry.CurrentUser.OpenSubKey(REGISTRY_ROOTKEY, false);
        string name = (string)key.GetValue(REGISTRY_FIELD_FONTFAMILY);
        // A missing FontSize value makes ToString throw on null, and the catch returns the default
        // font.
        float size = float.Parse(key.GetValue(REGISTRY_FIELD_FONTSIZE).ToString());
        key.Close();
        // A missing family name or a zero size also falls back to the system default font.
        if ((name == null) || (size == 0)) {
          return SystemFonts.DefaultFont;
        } else {
          return new Font(name, size);
        }
      } catch {
        if (key != null) {
          key.Close();
        }
        return SystemFonts.DefaultFont;
      }
    }
    #endregion
  }
}
