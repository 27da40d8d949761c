/*
 * Fills the Text on this object once at start with five PreciseLocale values: language ID,
 * language, region, currency code and currency symbol.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreciseLocaleText : MonoBehaviour
{
	void Start ()
	{
		this.GetComponent<Text>().text = string.Format("LANGUAGE ID: {0} \nLANGUAGE: {1} \n REGION: {2} \n CURRENCY CODE: {3} \n CURRENCY SYMBOL: {4}", 
			PreciseLocale.GetLanguageID(), 
			PreciseLocale.GetLanguage(),
			PreciseLocale.GetRegion(), 
			PreciseLocale.GetCurrencyCode(),
			PreciseLocale.GetCurrencySymbol());
	}
}
