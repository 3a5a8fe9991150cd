/*
 * Declares three music tracks, each pairing a display name and an ogg file path with a loop start
 * offset. Prairie loops from 0, and the others from 1.55 and 1.25.
 */
using thrts3;

namespace thrts3.Parameter.BGM
{
	public class Map_Prairie : BGMParameter
	{
		public Map_Prairie()
		{
			Name = "Prairie(平原)";
			Path = "BGM/Map_Prairie.ogg";
			LoopStartingPoint = 0f;
		}
	}

	public class Map_ForestOfMagic : BGMParameter
	{
		public Map_ForestOfMagic()
		{
			Name = "Forest of Magic(魔法の森)";
			Path = "BGM/Map_ForestOfMagic.ogg";
			LoopStartingPoint = 1.55f;
		}
	}

	public class Battle_Heroine : BGMParameter
	{
		public Battle_Heroine()
		{
			Name = "戦闘曲(ヒロイン)";
			Path = "BGM/Battle_Heroine.ogg";
			LoopStartingPoint = 1.25f;
		}
	}
}
