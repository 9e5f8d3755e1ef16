/*
 * Fills a UIPopupList with the languages of an I2 LanguageSource, placing a "System Language"
 * entry at the top, and changes LocalizationManager.CurrentLanguage when the choice changes. A
 * parallel list keeps the raw language names, while the popup items are replaced with their
 * localized text.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class UILanguagePopup : MonoBehaviour {
	public LanguageSource Source;

	private UIPopupList mList;
    private List<string> languages = new List<string>();


	void Start () {
	
		mList = GetComponent<UIPopupList>();
		mList.items = Source.GetLanguages();
		mList.items.Insert(0, StringHelper.Localize("System Language"));

        // Copied before the localization loop below, so a popup index maps back to the raw name
        // LocalizationManager expects.
        for (int i = 0; i < mList.items.Count; i++)
        {
            languages.Add(mList.items[i]);
        }

		EventDelegate.Add( mList.onChange, OnValueChange );

		int iLanguage  = mList.items.IndexOf(LocalizationManager.CurrentLanguage);
		// Falls back to the first entry, "System Language", when the current language is not
		// listed.
		mList.value = mList.items[iLanguage>=0?iLanguage:0];

        for(int i = 1; i < mList.items.Count; i++)
        {
            mList.items[i] = StringHelper.Localize(mList.items[i]);
        }
	}

	public void OnValueChange()
	{
		if (UIPopupList.current.value == StringHelper.Localize("System Language")) 
		{
			SelectSystemLanguage();
		}

        int iLanguage = mList.items.IndexOf(UIPopupList.current.value);

        LocalizationManager.CurrentLanguage = languages[iLanguage];
		mList.items[0] = StringHelper.Localize("System Language");
	}

	void SelectSystemLanguage()
	{
		string sLangauge = Application.systemLanguage.ToString();
		// Maps Unity's two Chinese SystemLanguage names to the spelled-out form. If the device
		// language is unsupported, the current language stays as it is.
		if (sLangauge=="ChineseSimplified")
			sLangauge = "Chinese (Simplified)";
		if (sLangauge=="ChineseTraditional")
			sLangauge = "Chinese (Traditional)";

		string NewLanguage = LocalizationManager.GetSupportedLanguage( sLangauge );
		if (!string.IsNullOrEmpty(NewLanguage)) {
			LocalizationManager.CurrentLanguage = NewLanguage;
			return;
		}
	}

}
