/*
 * Serializable description of one speech voice, with its name, gender and culture names, built
 * through the empty constructor and settable properties.
 */
using System;
using LorsaRo.Enums.Voice;

namespace LorsaRo.DTO.Voices
{
    [Serializable]
	public class AKVoice
	{
		public string VoiceName { get; set;}
		public VoiceGender VoiceGenre { get; set; }
		public string CultureDisplayName{ get; set; }
		public string CultureNativeName { get; set; }
		public string CultureName { get; set; }
		public string CultureTwoLetterISOLanguageName { get; set;}

		public AKVoice()
		{
		}
	}
}
