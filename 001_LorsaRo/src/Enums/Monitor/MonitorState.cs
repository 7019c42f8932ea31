namespace LorsaRo.Enums.Monitor
{
	public enum MonitorState
	{
		/// <summary>
		/// The values are not ordered; ON is -1.
		/// </summary>
		ON = -1, 
		OFF = 2,
		STANDBY = 1 
	}
}
