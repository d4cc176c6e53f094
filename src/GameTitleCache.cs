/*
 * Maps 1-based game ids to sprites set in the Inspector; out-of-range ids fall back to the first
 * sprite.
 */
using UnityEngine;

public class GameTitleCache : MonoBehaviour {
	[SerializeField]
	private Sprite[] sprTitle;
	[SerializeField]
	private Sprite[] sprRecord;
	
	public Sprite GetGameTitle(int gameid){
		if (gameid < 1|| gameid > sprTitle.Length)
			return sprTitle [0];
		// Game id 3 returns sprTitle[2].
		return sprTitle[gameid -1];
	}
	
	public Sprite GetGameRecord(int gameid){
		if (gameid < 1|| gameid > sprRecord.Length)
			return sprRecord [0];
		return sprRecord[gameid -1];
	}
}
