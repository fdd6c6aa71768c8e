/// <summary>
/// Steam achievements. ToString gives the Steam API name, so each member's name is that name.
/// </summary>
public enum Achievement
{
	FIRST_KILL,
	HUNDRED_KILLS,
	THOUSAND_KILLS,
	FIRST_DEATH,
	FIRST_HEAL,
	TWENTY_HEALS,
	FIRST_PUZZLE,
	HUNDRED_PUZZLES,
	FIRST_CLEAR,
	TEN_CLEARS,
	TUTORIAL_CLEAR,
	OUTBREAK_CLEAR,
	URBAN_CLEAR,
	CHASMAL_CLEAR,
	MIASMA_CLEAR,
	ENKINDLE_CLEAR,
	FIRST_WAVE,
	TENTH_WAVE
}
