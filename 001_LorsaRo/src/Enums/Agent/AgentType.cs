namespace LorsaRo.Enums.Agent
{
	/// <summary>
	/// Types d'un Agent - portés dans tagent.AgentType.
	/// </summary>
	public enum AgentType
	{
		/// <summary>
		/// This is a database code, so do not renumber it.
		/// </summary>
		NA = 6,
	}
}
