/*
 * Names the purchasable products; values count from zero, diamond1 through cat22.
 */
using System;

[Serializable]
public enum BillingProductId
{
	diamond1,
	diamond2,
	diamond3,
	diamond4,
	diamond5,
	diamond6,
	lifepoint,
	stageunlock,
	continueticket,
	eventcontinueticket,
	starterpack,
	cat22,
}
