namespace LorsaRo.Enums.Agent
{
	/// <summary>
	/// Statuts d'un Agent - portés dans tagent.AgentStatus.
	/// </summary>
	public enum AgentStatut
	{
		/// <summary>
		/// These are database codes, not 0 or 1 booleans.
		/// </summary>
		Actif = 5,
		Inactif = 6,
	}
}
