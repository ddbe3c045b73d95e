/*
 * Wraps a global Preferences store from the Loxodon framework, backed by Unity PlayerPrefs through
 * the registered factory, behind a lazily created singleton.
 */
using Loxodon.Framework.Prefs;

public class PreferencesTools
{
    private static PreferencesTools m_instance;
    private Preferences m_GlobalPrefrences;

    public static PreferencesTools Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PreferencesTools();
                m_instance.init();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// The factory must be registered before GetGlobalPreferences so that the global store uses
    /// PlayerPrefs.
    /// </summary>
    private void init()
    {
        Preferences.Register(new PlayerPrefsPreferencesFactory());

        m_GlobalPrefrences = Preferences.GetGlobalPreferences();
    }


    public void setString(string key, string val)
    {
        m_GlobalPrefrences.SetString(key, val);
        m_GlobalPrefrences.Save();
    }

    /// <summary>
    /// Returns an empty string for a missing key, so a missing key and a stored empty value cannot
    /// be told apart.
    /// </summary>
    public string getString(string key)
    {
        if (m_GlobalPrefrences.ContainsKey(key))
        {
            return m_GlobalPrefrences.GetString(key);
        }
        
        return "";
        
    }

    public void ClearAll()
    {
        m_GlobalPrefrences.Delete();
    }
}
