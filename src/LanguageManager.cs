/*
 * Switches the active I2 Localization language by display name, either at startup when debug mode
 * is on or from editor context-menu commands, and logs what the localization manager reports. Each
 * enum value maps to one setter that passes a fixed language name to SetLanguage.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

#pragma warning disable 612, 618
public class LanguageManager : MonoBehaviour {
	public enum LanguageEnum{
		ENG,
		CHS,
		CHT,
		GERMAN,
		JAPANESE,
		ARABIC
	};
	
	public bool isDebugMode;
	public LanguageEnum debugLanguage;
	
	/// <summary>
	/// With isDebugMode off nothing is forced, so the language already chosen by the localization
	/// system stays in effect.
	/// </summary>
	void Awake(){
		if(!isDebugMode){
			return;
		}
		
		switch(debugLanguage){
		case LanguageEnum.ENG:
			SetToEnglish();
			break;
		case LanguageEnum.CHS:
			SetToSimpliedChinese();
			break;
		case LanguageEnum.CHT:
			SetToTraditionalChinese();
			break;
		case LanguageEnum.GERMAN:
			SetToGerman();
			break;
		case LanguageEnum.JAPANESE:
			SetToJapanese();
			break;
		case LanguageEnum.ARABIC:
			SetToArabic();
			break;
		default:
			break;
		}
	} // Awake()
	
	
	/// <summary>
	/// The language changes only when HasLanguage finds it; otherwise the current one is kept, and
	/// the log line shows the requested name, whether it was found and the language now active.
	/// </summary>
	void SetLanguage(string languageName){
		if(I2.Loc.LocalizationManager.HasLanguage(languageName, true)){
			I2.Loc.LocalizationManager.CurrentLanguage = languageName;	
		}
		
		Debug.Log(languageName+"|"+I2.Loc.LocalizationManager.HasLanguage(languageName, true)+"|"+I2.Loc.LocalizationManager.CurrentLanguage);
	}
	
	
	/// <summary>
	/// Editor aid that lists every language in the localization data and shows which supported
	/// language the simplified-Chinese name resolves to.
	/// </summary>
	[ContextMenu("get all languages")]
	void GetAllLanguages(){
		List<string> languageList = I2.Loc.LocalizationManager.GetAllLanguages();
		
		for(int i = 0 ; i < languageList.Count; i++){
			Debug.Log(GetType() + ">> " + languageList[i]);
		}
		
		string s = I2.Loc.LocalizationManager.GetSupportedLanguage("Chinese (Simplified)");
		Debug.Log(GetType() + "::ValidLanguage() >> " + s);
	} // GetAllLanguages()
	
	[ContextMenu("Set to English")]
	void SetToEnglish(){
		SetLanguage("English");	
	} // SetToEnglish()
	
	[ContextMenu("Set to Chinese (Simplified)")]
	void SetToSimpliedChinese(){
		SetLanguage("Chinese (Simplified)");	
	} // SetToSimpliedChinese()
	
	[ContextMenu("Set to Chinese (Traditional)")]
	void SetToTraditionalChinese(){
		SetLanguage("Chinese (Traditional)");	
	} // SetToTraditionalChinese()
	
	
	[ContextMenu("Set to German")]
	void SetToGerman(){
		SetLanguage("German");	
	} // SetToGerman()
	
	[ContextMenu("Set to Japanese")]
	void SetToJapanese(){
		SetLanguage("Japanese");	
	} // SetToJapanese()
	
	[ContextMenu("Set to Arabic")]
	void SetToArabic(){
		SetLanguage("Arabic");	
	} // SetToArabic()
	
	/// <summary>
	/// Removes only the PlayerPrefs entry with this key; the language active in this session is
	/// left as it is.
	/// </summary>
	[ContextMenu("Delete Saved Language")]
	void DeleteSavedLanguage(){
		PlayerPrefs.DeleteKey("I2 Language");	
	} // DeleteSavedLanguage()
}
#pragma warning restore 612, 618
