/*
 * Converts between LevelScoreDataManager's per-vehicle score dictionaries and flat per-level
 * lists, and picks which vehicles a level unlock covers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class ScoreRules
{
	/// <summary>
	/// Takes each level's first stored value regardless of vehicleType, or a new empty score for a
	/// level with no entries.
	/// </summary>
	public static List<LevelScoreData> ExtractScores(VehicleType vehicleType, List<Dictionary<VehicleType, LevelScoreData>> loadedScores)
	{
		List<LevelScoreData> scores = new List<LevelScoreData>();
		for (int i = 0; i < loadedScores.Count; i++)
		{
			if (loadedScores[i].Count == 0)
			{
				scores.Add(new LevelScoreData());
				continue;
			}
			
			scores.Add(loadedScores[i].Values.First());
		}
		return scores;
	}
	
	/// <summary>
	/// Writes into each level's first existing key, or under vehicleType when the level is empty;
	/// savedScores must not be longer than scores.
	/// </summary>
	public static void ApplyScores(VehicleType vehicleType, List<LevelScoreData> savedScores, ref List<Dictionary<VehicleType, LevelScoreData>> scores)
	{
		for (int i = 0; i < savedScores.Count; i++)
		{
			if (scores[i].Count > 0)
			{
				scores[i][scores[i].Keys.First()] = savedScores[i];	
			}
			else 
			{
				scores[i][vehicleType] = savedScores[i];
			}
		}
	}
	
	public static VehicleType[] GetVehiclesForLevelUnlock(VehicleType vehicleType)
	{
		return (VehicleType[])System.Enum.GetValues(typeof(VehicleType));
	}
}
