// Stand-in for I2 Localization's Localize component: shows its term, in the current language, on the UILabel beside it.
using UnityEngine;

namespace I2.Loc
{
	[StandIn]
	public class Localize : MonoBehaviour
	{
		public string mTerm = "";

		public void SetTerm(string primary, string secondary = null)
		{
			mTerm = primary;
			OnLocalize();
		}

		void OnEnable()
		{
			OnLocalize();
		}

		/// <summary>Writes the translation (or the term itself when it has none) to the label's text; with no term yet, the label's text is the term.</summary>
		internal void OnLocalize()
		{
			var label = GetComponent("UILabel");
			if (label == null) return;
			var type = label.GetType();
			var property = type.GetProperty("text");
			var field = property == null ? type.GetField("text") : null;
			if (string.IsNullOrEmpty(mTerm)) mTerm = (string)(property != null ? property.GetValue(label) : field.GetValue(label));
			if (string.IsNullOrEmpty(mTerm)) return;
			string text = LocalizationManager.GetTermTranslation(mTerm) ?? mTerm;
			if (property != null) property.SetValue(label, text);
			else field.SetValue(label, text);
		}
	}
}
