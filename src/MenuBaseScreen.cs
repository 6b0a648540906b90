/*
 * Shares one language, one set of three fonts and one text table across all menu screens through
 * static fields. On the first Start, the language is resolved from CustomPlayerPref or the system
 * language. The fonts and the id~text file for that language are loaded, then each screen rewrites
 * its SpriteText children: fonts by their current font name, text by their GameObject name.
 * ChangeLanguage reloads everything and reapplies it to every live screen, tracked in a static
 * list that Start adds to and OnDestroy removes from. Helpers let subclasses localize single
 * objects or look up strings by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using ArabicSupport;
public class MenuBaseScreen : TorriMexBehaviour
{
    /// <summary>
    /// The preference key under which the language is stored as the enum name string.
    /// </summary>
    private const string Key_LanguageSelected = "Selected Language";
    
    /// <summary>
    /// Found by the name "MenuController" in Awake and shared by every screen. If no such object
    /// exists it stays null, and each later screen's Awake tries again.
    /// </summary>
    protected static MenuController m_menuController = null;
    private static TextAsset m_paraFontAsset = null;
    private static Material m_paraFontMaterial = null;
    private static TextAsset m_subtitleFontAsset = null;
    private static Material m_subtitleFontMaterial = null;
    private static TextAsset m_titleFontAsset = null;
    private static Material m_titleFontMaterial = null;
    
    /// <summary>
    /// None means not yet resolved. SetLaugaugeAndLoadAssets loads only while the value is None, so
    /// assets load once unless ChangeLanguage is called.
    /// </summary>
    private static eLanguages m_eLanguage = eLanguages.None;
    /// <summary>
    /// Maps a text id to its entry. LoadMultilangualDataItems replaces the whole dictionary rather
    /// than clearing it.
    /// </summary>
    private static Dictionary<string, MultilangualDataItem> m_dictMultilangualDataItems =
        new Dictionary<string, MultilangualDataItem>();

    /// <summary>
    /// Contains every screen that has run Start and not been destroyed. ChangeLanguage walks this
    /// list to relocalize them.
    /// </summary>
    private static List<MenuBaseScreen> m_lstMenuScreens = new List<MenuBaseScreen>();
    
	protected virtual void Awake ()
    {
        base.Awake();

        if (m_menuController == null)
        {
            GameObject menuControllerObject = GameObject.Find("MenuController");
            if (menuControllerObject != null)
                m_menuController = menuControllerObject.GetComponent<MenuController>();
        }
    }
	
	// Use this for initialization
	protected virtual void Start ()
    {
        base.Start();

        // Registering first lets a later ChangeLanguage reach this screen. The language and assets
        // must be loaded before the children are rewritten, hence this order.
        m_lstMenuScreens.Add(this);
        SetLaugaugeAndLoadAssets();
        ChangeTextOfAllSpriteTextObjects();
    }
	
	// Update is called once per frame
	protected virtual void Update ()
    {
	    base.Update();
	}

    void OnDestroy()
    {
        m_lstMenuScreens.Remove(this);
    }

    /// <summary>
    /// One localized string with an optional character size and a reverse flag. A Size of 0 or less
    /// means the label keeps its own character size.
    /// </summary>
    private class MultilangualDataItem
    {
        private string m_strText;
        private float m_fSize;
        private bool m_reverse;

        public MultilangualDataItem(string text)
        {
            m_strText = text;
            m_fSize = 0f;
            m_reverse = false;
        }
        public MultilangualDataItem(string text, bool reverse)
        {
            m_strText = text;
            m_fSize = 0f;
            m_reverse = reverse;
        }

        public MultilangualDataItem(string text, float size)
        {
            m_strText = text;
            m_fSize = size;
            m_reverse = false;
        }

        public string Text
        {
            get { return m_strText; }
            set { m_strText = value; }
        }

        public float Size
        {
            get { return m_fSize; }
        }
        /// <summary>
        /// True only for Persian lines whose third field is "1".
        /// </summary>
        public bool Reverse
        {
            get { return m_reverse; }
        }
    }

    public static eLanguages SelectedLanguage
    {
        get { return m_eLanguage; }
        // The setter persists the enum name so the choice survives restarts. It does not reload
        // fonts or text by itself.
        set
        {
            m_eLanguage = value;
            CustomPlayerPref.SetString(Key_LanguageSelected, m_eLanguage.ToString());
        }
    }

    protected MenuController MenuControllerObject
    {
        get { return m_menuController; }
    }

    /// <summary>
    /// Maps the device language to one of eight languages, falling back to English for any other,
    /// then saves and loads it. Hindi and Persian are never chosen here.
    /// </summary>
    private static void SelectDefaultLangauage()
    {
        eLanguages lang = eLanguages.English;
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                lang = eLanguages.English;
                break;
            case SystemLanguage.French:
                lang = eLanguages.French;
                break;
            case SystemLanguage.Spanish:
                lang = eLanguages.Spanish;
                break;
            case SystemLanguage.German:
                lang = eLanguages.German;
                break;
            case SystemLanguage.Italian:
                lang = eLanguages.Italian;
                break;
            case SystemLanguage.Russian:
                lang = eLanguages.Russian;
                break;
            case SystemLanguage.Japanese:
                lang = eLanguages.Japanese;
                break;
            case SystemLanguage.Portuguese:
                lang = eLanguages.Portuguese;
                break;
            default:
                lang = eLanguages.English;
                break;
        }

        // Going through the property also saves the default to preferences.
        SelectedLanguage = lang;
        ChangeLanguageAndLoadAssets();
    }

    /// <summary>
    /// Loads fonts first, then text; both depend only on SelectedLanguage.
    /// </summary>
    private static void ChangeLanguageAndLoadAssets()
    {
        LoadFontAssets();
        LoadMultilangualDataItems();
    }

    private static void LoadMultilangualDataItems()
    {
        // A fresh dictionary, so ids from the previous language do not linger.
        m_dictMultilangualDataItems = new Dictionary<string, MultilangualDataItem>();
        // Loads the Resources asset data/multilangual/ plus the enum name. If the file is missing
        // the cast gives null and the next line throws.
        TextAsset langaugeTextAsset = (TextAsset)Resources.Load("data/multilangual/" + SelectedLanguage.ToString());
        // Splits on '\n' only; the Trim calls below strip any trailing '\r'.
        string[] lines = langaugeTextAsset.text.Split('\n');
        foreach (string line in lines)
        {
            // Skips blank lines and lines starting with '#'. StartsWith checks the untrimmed line,
            // so a '#' after leading spaces does not mark a comment.
            if (!string.IsNullOrEmpty(line.Trim()) && !line.StartsWith("#"))
            {
                // Fields are id~text~flag, so text cannot contain '~'. A line with only an id is
                // ignored.
                string[] data = line.Trim().Split('~');
                if (data.Length > 1)
                {
                    if (SelectedLanguage == eLanguages.Persian)
                    {
                        bool reverse = false;
                        // A third field of "1" sends the text through ArabicFixer. For example,
                        // "title~text~1" is shaped, while "title~text" is kept as written.
                        if (data.Length > 2 && data[2].Trim() == "1")
                        {
                            reverse = true;
                        }

                        string text = data[1].Trim();
                        if (reverse)
                        {
                            text = ArabicFixer.Fix(text);
                        }

                        // Placeholders written with Arabic-Indic digits are turned back into {0}
                        // to {2} so string.Format still works. Higher indexes are left unchanged.
                        text = text.Replace("{٠}", "{0}");
                        text = text.Replace("{١}", "{1}");
                        text = text.Replace("{٢}", "{2}");
                        
                        MultilangualDataItem multilangualDataItem = new MultilangualDataItem(text, reverse);
                        // Dictionary.Add throws on a duplicate id, which stops the load before the
                        // remaining lines.
                        m_dictMultilangualDataItems.Add(data[0].Trim(), multilangualDataItem);
                    }
                    else
                    {
                        // Other languages keep the text verbatim, with no size or reverse flag.
                        MultilangualDataItem multilangualDataItem = new MultilangualDataItem(data[1].Trim());
                        m_dictMultilangualDataItems.Add(data[0].Trim(), multilangualDataItem);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks a script folder (latin, cyrillic, devanagari, cjk or arabic) and loads the para,
    /// subtitle and title font assets with their materials. Any language not listed falls back to
    /// latin.
    /// </summary>
    private static void LoadFontAssets()
    {
        switch (SelectedLanguage)
        {
            case eLanguages.English:
            case eLanguages.French:
            case eLanguages.Spanish:
            case eLanguages.German:
            case eLanguages.Italian:
            case eLanguages.Portuguese:
                {
                    m_paraFontAsset = (TextAsset)Resources.Load("font/latin/calibri_para_ta");
                    m_paraFontMaterial = (Material)Resources.Load("font/latin/calibri_para_mat");

                    m_subtitleFontAsset = (TextAsset)Resources.Load("font/latin/candara_subtitle_ta");
                    m_subtitleFontMaterial = (Material)Resources.Load("font/latin/candara_subtitle_mat");
                    
                    m_titleFontAsset = (TextAsset)Resources.Load("font/latin/candara_title_ta");
                    m_titleFontMaterial = (Material)Resources.Load("font/latin/candara_title_mat");
                }
                break;
			case eLanguages.Russian:
			{
				m_paraFontAsset = (TextAsset)Resources.Load("font/cyrillic/calibri_para_ta");
				m_paraFontMaterial = (Material)Resources.Load("font/cyrillic/calibri_para_mat");

				m_subtitleFontAsset = (TextAsset)Resources.Load("font/cyrillic/candara_subtitle_ta");
				m_subtitleFontMaterial = (Material)Resources.Load("font/cyrillic/candara_subtitle_mat");

				m_titleFontAsset = (TextAsset)Resources.Load("font/cyrillic/candara_title_ta");
				m_titleFontMaterial = (Material)Resources.Load("font/cyrillic/candara_title_mat");
			}
			break;
			case eLanguages.Hindi:
			{
				m_paraFontAsset = (TextAsset)Resources.Load("font/devanagari/calibri_para_ta");
				m_paraFontMaterial = (Material)Resources.Load("font/devanagari/calibri_para_mat");
				
				m_subtitleFontAsset = (TextAsset)Resources.Load("font/devanagari/candara_subtitle_ta");
				m_subtitleFontMaterial = (Material)Resources.Load("font/devanagari/candara_subtitle_mat");
				
				m_titleFontAsset = (TextAsset)Resources.Load("font/devanagari/candara_title_ta");
				m_titleFontMaterial = (Material)Resources.Load("font/devanagari/candara_title_mat");
			}
			break;
            case eLanguages.Japanese:
                {
                    m_paraFontAsset = (TextAsset)Resources.Load("font/cjk/calibri_para_ta");
                    m_paraFontMaterial = (Material)Resources.Load("font/cjk/calibri_para_mat");

                    m_subtitleFontAsset = (TextAsset)Resources.Load("font/cjk/candara_subtitle_ta");
                    m_subtitleFontMaterial = (Material)Resources.Load("font/cjk/candara_subtitle_mat");

                    m_titleFontAsset = (TextAsset)Resources.Load("font/cjk/candara_title_ta");
                    m_titleFontMaterial = (Material)Resources.Load("font/cjk/candara_title_mat");
                }
                break;
            case eLanguages.Persian:
                {
                    m_paraFontAsset = (TextAsset)Resources.Load("font/arabic/calibri_para_ta");
                    m_paraFontMaterial = (Material)Resources.Load("font/arabic/calibri_para_mat");
                    
                    m_subtitleFontAsset = (TextAsset)Resources.Load("font/arabic/candara_subtitle_ta");
                    m_subtitleFontMaterial = (Material)Resources.Load("font/arabic/candara_subtitle_mat");
                    
                    m_titleFontAsset = (TextAsset)Resources.Load("font/arabic/candara_title_ta");
                    m_titleFontMaterial = (Material)Resources.Load("font/arabic/candara_title_mat");
                }
                break;
            default:
				{
                    m_paraFontAsset = (TextAsset)Resources.Load("font/latin/calibri_para_ta");
                    m_paraFontMaterial = (Material)Resources.Load("font/latin/calibri_para_mat");

                    m_subtitleFontAsset = (TextAsset)Resources.Load("font/latin/candara_subtitle_ta");
                    m_subtitleFontMaterial = (Material)Resources.Load("font/latin/candara_subtitle_mat");

                    m_titleFontAsset = (TextAsset)Resources.Load("font/latin/candara_title_ta");
                    m_titleFontMaterial = (Material)Resources.Load("font/latin/candara_title_mat");
                }
                break;
        }
    }

    private void ChangeTextOfAllSpriteTextObjects()
    {
        // Passing true includes inactive children, so hidden labels are localized too.
        SpriteText[] spTextObjectsList = GetComponentsInChildren<SpriteText>(true);
        foreach (SpriteText spTextObj in spTextObjectsList)
        {
            // Fonts are matched by asset name, which is the same in every script folder. A label
            // already switched still matches, so a later ChangeLanguage gives it the new
            // language's font.
            if (spTextObj.font != null)
            {
                if (spTextObj.font.name == "calibri_para_ta")
                {
                    spTextObj.SetFont(m_paraFontAsset, m_paraFontMaterial);
                }
                else if (spTextObj.font.name == "candara_subtitle_ta")
                {
                    spTextObj.SetFont(m_subtitleFontAsset, m_subtitleFontMaterial);
                }
                else if (spTextObj.font.name == "candara_title_ta")
                {
                    spTextObj.SetFont(m_titleFontAsset, m_titleFontMaterial);
                }
            }
            
            MultilangualDataItem multilangualDataItem = null;
            // Text is keyed by the GameObject name. Labels without an entry keep their current
            // text but still get the font swap above.
            m_dictMultilangualDataItems.TryGetValue(spTextObj.gameObject.name, out multilangualDataItem);
            if (multilangualDataItem != null)
            {
                spTextObj.Text = multilangualDataItem.Text;
                if (multilangualDataItem.Size > 0)
                {
                    spTextObj.SetCharacterSize(multilangualDataItem.Size);
                }
            }
        }
    }

    /// <summary>
    /// Unlike ChangeTextOfAllSpriteTextObjects, this swaps the font only when the object's name has
    /// a text entry. The object must carry a SpriteText with a font, or a null reference is thrown.
    /// </summary>
    protected void ChangeTextOfObject(GameObject obj)
    {
        SpriteText spriteText = obj.GetComponent<SpriteText>();
        MultilangualDataItem multilangualDataItem = null;
        m_dictMultilangualDataItems.TryGetValue(obj.name, out multilangualDataItem);
        if (multilangualDataItem != null)
        {
            if (spriteText.font.name == "calibri_para_ta")
            {
                spriteText.SetFont(m_paraFontAsset, m_paraFontMaterial);
            }

            else if (spriteText.font.name == "candara_subtitle_ta")
            {
                spriteText.SetFont(m_subtitleFontAsset, m_subtitleFontMaterial);
            }

            else if (spriteText.font.name == "candara_title_ta")
            {
                spriteText.SetFont(m_titleFontAsset, m_titleFontMaterial);
            }
            
            spriteText.Text = multilangualDataItem.Text;
            if (multilangualDataItem.Size > 0)
            {
                spriteText.SetCharacterSize(multilangualDataItem.Size);
            }
        }
    }

    /// <summary>
    /// Works like the name-based overload but looks up text_id, so one id can fill labels with
    /// different names.
    /// </summary>
    protected void ChangeTextOfObject(GameObject obj, string text_id)
    {
        SpriteText spriteText = obj.GetComponent<SpriteText>();
        MultilangualDataItem multilangualDataItem = null;
        m_dictMultilangualDataItems.TryGetValue(text_id, out multilangualDataItem);
        if (multilangualDataItem != null)
        {
            if (spriteText.font.name == "calibri_para_ta")
            {
                spriteText.SetFont(m_paraFontAsset, m_paraFontMaterial);
            }

            else if (spriteText.font.name == "candara_subtitle_ta")
            {
                spriteText.SetFont(m_subtitleFontAsset, m_subtitleFontMaterial);
            }

            else if (spriteText.font.name == "candara_title_ta")
            {
                spriteText.SetFont(m_titleFontAsset, m_titleFontMaterial);
            }
            
            spriteText.Text = multilangualDataItem.Text;
            if (multilangualDataItem.Size > 0)
            {
                spriteText.SetCharacterSize(multilangualDataItem.Size);
            }
        }
    }

	/// <summary>
	/// Sets the given text as-is after matching the font, with no lookup. Suits strings already
	/// built from GetTextById and string.Format.
	/// </summary>
	protected void ChangeTextOfObject(SpriteText obj, string text)
	{
        if (obj.font.name == "calibri_para_ta")
		{
			obj.SetFont(m_paraFontAsset, m_paraFontMaterial);
		}
		
        else if (obj.font.name == "candara_subtitle_ta")
		{
			obj.SetFont(m_subtitleFontAsset, m_subtitleFontMaterial);
		}
		
        else if (obj.font.name == "candara_title_ta")
		{
			obj.SetFont(m_titleFontAsset, m_titleFontMaterial);
		}

		obj.Text = text;
	}
    
    /// <summary>
    /// Returns an empty string, never null, for a null, empty or unknown id, so the result can go
    /// straight into string.Format.
    /// </summary>
    protected string GetTextById(string text_id)
    {
        if (string.IsNullOrEmpty(text_id))
        {
            return String.Empty;
        }

        MultilangualDataItem multilangualDataItem = null;
        m_dictMultilangualDataItems.TryGetValue(text_id, out multilangualDataItem);
        if (multilangualDataItem == null)
        {
            return String.Empty;
        }
        return multilangualDataItem.Text;
    }

    /// <summary>
    /// Can be called before any screen starts. Once a language is resolved it does nothing.
    /// </summary>
    public static void SetLaugaugeAndLoadAssets()
    {
        if (SelectedLanguage == eLanguages.None)
        {
            string languageString = CustomPlayerPref.GetString(Key_LanguageSelected, eLanguages.None.ToString());

            // Enum.Parse throws if the stored string is not an eLanguages name.
            m_eLanguage = (eLanguages)Enum.Parse(typeof(eLanguages), languageString);
            if (m_eLanguage == eLanguages.None)
            {
                SelectDefaultLangauage();
            }
            else
            {
                ChangeLanguageAndLoadAssets();
            }
        }
    }

    /// <summary>
    /// Saves the language, reloads fonts and texts, then rewrites every registered screen. Labels
    /// that were filled by id or by literal text keep their old text until their screen sets them
    /// again.
    /// </summary>
    public static void ChangeLanguage(eLanguages lang)
    {
        SelectedLanguage = lang;
        ChangeLanguageAndLoadAssets();
        
        foreach(MenuBaseScreen ms in m_lstMenuScreens)
        {
            ms.ChangeTextOfAllSpriteTextObjects();
        }
    }

    /// <summary>
    /// A static form of GetTextById for code that is not a MenuBaseScreen, with the same
    /// empty-string results.
    /// </summary>
    public static string GetTextByTextID(string text_id)
    {
        if (string.IsNullOrEmpty(text_id))
        {
            return String.Empty;
        }

        MultilangualDataItem multilangualDataItem = null;
        m_dictMultilangualDataItems.TryGetValue(text_id, out multilangualDataItem);
        if (multilangualDataItem == null)
        {
            return String.Empty;
        }
        return multilangualDataItem.Text;
    }

    public static void ChangeSpriteFont(SpriteText obj)
    {
        // Compares by reference, so a label already using one of the current language's fonts
        // returns early.
        if (obj.font == m_paraFontAsset || obj.font == m_subtitleFontAsset || obj.font == m_titleFontAsset)
        {
            return;
        }
        
        // Otherwise swaps by font name, as the other helpers do. Fonts with other names are left
        // alone.
        if (obj.font.name == "calibri_para_ta")
        {
            obj.SetFont(m_paraFontAsset, m_paraFontMaterial);
        }
        else if (obj.font.name == "candara_subtitle_ta")
        {
            obj.SetFont(m_subtitleFontAsset, m_subtitleFontMaterial);
        }
        else if (obj.font.name == "candara_title_ta")
        {
            obj.SetFont(m_titleFontAsset, m_titleFontMaterial);
        }
    }
}
