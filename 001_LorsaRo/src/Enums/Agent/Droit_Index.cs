namespace LorsaRo.Enums.Agent
{
	/// <summary>
    /// Correspond aux index dans la chaîne de droit de l'agent
    /// La chaîne de droits est présente dans AgentJson.Droit
    /// </summary>
	public enum Droit_Index
	{
		/// <summary>
		/// Each value is a position in the rights string, from 0 to 8. Reordering them breaks
		/// parsing.
		/// </summary>
		UserRightZone = 0
		, UserNotAllowedTask = 1
		,UserDefaultTask = 2
		, UserCanChooseTask = 3
		, UserCanGoToActivity = 4
		, UserCanGoToMultiMedia = 5
		, UserSecondaryTask = 6
		, UserSiteAccueilPerimetre = 7
		, Tobecontinued = 8
	}
}
