/*
 * Main point types, each with display text in a Description attribute. Values are implicit except
 * where set explicitly, so the numbering has gaps and jumps.
 */
using System.ComponentModel;

namespace Brimeto.Rw.JalneLin.Mainpoints;

public enum MainpointType
{
	/// <summary>
	/// UNBEKANNT is -7, so the members after it count up to NONE = 0 and BA = 1.
	/// </summary>
	UNBEKANNT = -7,
	[Description("UE ende")]
	UEENDE,
	[Description("UE beginn")]
	UEBEGINN,
	[Description("Gr. ende")]
	GRADENDE,
	[Description("Gr. beginn")]
	GRADBEGINN,
	[Description("Achse ende")]
	ACHSENDE,
	[Description("Achse beginn")]
	ACHSBEGINN,
	[Description("-")]
	NONE,
	[Description("BA")]
	BA,
	[Description("BE")]
	BE,
	[Description("UA")]
	UA,
	[Description("UE")]
	UE,
	[Description("UA beton")]
	UAB,
	[Description("UE beton")]
	UEB,
	[Description("Rp")]
	RP,
	[Description("KS")]
	KS,
	[Description("UA stein")]
	UAS,
	[Description("UE stein")]
	UES,
	[Description("UA coss")]
	UAC,
	[Description("UE coss")]
	UEC,
	[Description("BW")]
	BW,
	[Description("AA")]
	AA,
	[Description("AE")]
	AE,
	[Description("NW")]
	NW,
	[Description("RA")]
	RA,
	[Description("RE")]
	RE,
	[Description("RA beton")]
	RAB,
	[Description("RE beton")]
	REB,
	[Description("UA s-s")]
	UAss,
	[Description("UE s-s")]
	UEss,
	/// <summary>
	/// Explicit 24 skips 23; UEss is 22.
	/// </summary>
	[Description("RA s-s")]
	RAss = 24,
	[Description("RE s-s")]
	REss,
	/// <summary>
	/// Same description as UAS and UES. UAcp and UEcp likewise repeat the text of UAC and UEC, so
	/// display text alone cannot identify a member.
	/// </summary>
	[Description("UA stein")]
	UAs,
	[Description("UE stein")]
	UEs,
	[Description("RA stein")]
	RAs,
	[Description("RE stein")]
	REs,
	[Description("UA w-b")]
	UAwb,
	[Description("UE w-b")]
	UEwb,
	[Description("RA w-b")]
	RAwb,
	[Description("RE w-b")]
	REwb,
	/// <summary>
	/// Jumps from REwb = 33 to 41, leaving 34 to 40 unused.
	/// </summary>
	[Description("UA b-s")]
	UAbs = 41,
	[Description("UE b-s")]
	UEbs,
	[Description("RA b-s")]
	RAbs,
	[Description("RE b-s")]
	REbs,
	[Description("RA sin s-s")]
	RAsins,
	[Description("RE sin s-s")]
	REsins,
	[Description("RA cos s-s")]
	RAcoss,
	[Description("RE cos s-s")]
	REcoss,
	/// <summary>
	/// Starts a separate block at 194, running to UEwc = 200.
	/// </summary>
	[Description("NW-Auge")]
	NWoA = 194,
	[Description("Basis W")]
	BasisW,
	[Description("Schere")]
	Schere,
	[Description("UA coss")]
	UAcp,
	[Description("UE coss")]
	UEcp,
	[Description("UA w-c")]
	UAwc,
	[Description("UE w-c")]
	UEwc
}
