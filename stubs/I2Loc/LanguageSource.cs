// Stand-in for I2 Localization's LanguageSource component: the game's one source, whose languages LocalizationManager reads from Resources/I2Languages.csv.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	[StandIn]
	public class LanguageSource : MonoBehaviour
	{
		public List<string> GetLanguages()
		{
			return LocalizationManager.GetAllLanguages();
		}
	}
}
