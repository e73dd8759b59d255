/*
 * Serializable record pairing a battle data ID and a tutorial ID with a list of battle events.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class SpecialBattleData
{
	public string BattleDataID;

	public string TutorialID;

	public List<BattleEvent> BattleEvents;

	public bool IgnoreCount;
}
