namespace LorsaRo.Enums.Monitor
{
	public enum MonitorState
	{
		/// <summary>
		/// The values are not ordered; ON is -1.
		/// </summary>
		ON = -1, 
		OFF = 2,
		STANDBY = 1,
		// Names the power code uses for the same SC_MONITORPOWER values.
		NotSpecified = ON,
		Standby = STANDBY,
		FullOff = OFF
	}
}
