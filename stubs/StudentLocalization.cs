// Stand-in for the maker's StudentLocalization library: the texts of the current culture, read
// from .resources files through the framework's file-based ResourceManager. A file
// NAME.CULTURE.resources (made with resgen from NAME.CULTURE.txt) in the folder given to Init
// holds one culture's texts. Only the members that the editor calls.
using System.Globalization;
using System.Resources;

namespace StudentLocalization
{
    public class Localization
    {
        ResourceManager m_Resources;

        public string Culture { get; set; }

        public void Init(string a_Name, string a_Folder)
        {
            m_Resources = ResourceManager.CreateFileBasedResourceManager(a_Name, a_Folder, null);
        }

        /// <summary>The text of a_Key in the current culture; a_Default when there is none.</summary>
        public string GetString(string a_Key, string a_Default)
        {
            try
            {
                string text = m_Resources.GetString(a_Key, new CultureInfo(Culture));
                return text ?? a_Default;
            }
            catch
            {
                return a_Default;
            }
        }
    }
}
