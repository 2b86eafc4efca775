/*
 * Lets the player choose the interface language through toggles, each paired with a
 * LocaleContainer language. On activation the toggles are set to match the current language, or EN
 * if there is no LocaleContainer. Turning on a toggle for another language selects it, saves the
 * profile and restarts the screens without animations.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChooseLanguageScreen : IScreen
{
	[SerializeField]
	List<OptionalLanguage>	languageToggles	= new List<OptionalLanguage>();

	[System.Serializable]
	class OptionalLanguage
	{
		public UIToggle				toggle;
		public LocaleContainer.Lang language;
	}

	void Awake ()
	{
		foreach (var langOption in languageToggles)
		{
			var toggle = langOption.toggle;
			// A local copy of the toggle is captured so that each delegate reports its own toggle;
			// onChange also fires when a toggle turns off, and OnSelectLanguage filters that out.
			toggle.onChange.Add(new EventDelegate(() => { OnSelectLanguage(toggle) ; }));
		}
	}

	protected override void OnActivateStart ()
	{
		var crntLang = LocaleContainer.Instance ? LocaleContainer.Instance.Current : LocaleContainer.Lang.EN;
		foreach (var langOption in languageToggles)
		{
			langOption.toggle.value = langOption.language == crntLang;
		}
	}

	private void OnSelectLanguage(UIToggle toggle)
	{
		if (toggle.value && LocaleContainer.Instance)
		{
			OptionalLanguage languageOption = languageToggles.Find((OptionalLanguage a) => a.toggle == toggle);
			// Checking for the current language keeps OnActivateStart's own toggle changes from
			// causing a restart.
			if (languageOption != null && LocaleContainer.Instance.Current != languageOption.language)
			{
				Debug.Log("Select language: " + languageOption.language.ToString());
				LocaleContainer.Instance.SelectLang(languageOption.language);
				
				SingletonMonoBehaviour<PlayerProfile>.instance.Save();

				SingletonMonoBehaviour<ScreenController>.instance.Restart();
				SingletonMonoBehaviour<ScreenController>.instance.SkipAnimations();
			}
		}
	}
}
