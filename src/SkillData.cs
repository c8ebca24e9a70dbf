/*
 * Tracks one skill's level and the xp earned toward the next level, saved through Json.NET fields.
 * Thresholds come from GameProperties.skillLevelXP, indexed by the current level. Level 3 is the
 * cap, and at the cap xp is held at 0.
 */
using System;

using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class SkillData {
	[SerializeField][JsonProperty] private SkillType skillType;
	/// <summary>
	/// The parameterless constructor leaves level at 0, while the skill-only constructor starts at
	/// level 1.
	/// </summary>
	[SerializeField][JsonProperty] private int level = 0;
	[SerializeField][JsonProperty] private int xp = 0;

	public SkillData() {
	}

	public SkillData(SkillType skillType) {
		this.skillType = skillType;
		this.level = 1;
		this.xp = 0;
	}

	public SkillData(SkillType skillType, int level, int xp) {
		this.skillType = skillType;
		this.level = level;
		this.xp = xp;
	}

	public SkillData(SkillData other) {
		this.skillType = other.skillType;
		this.level = other.level;
		this.xp = other.xp;
	}

	/// <summary>
	/// Example: xp 30 against a threshold of 120 gives 0.25. The cap gives 1, and a missing
	/// threshold gives 0.
	/// </summary>
	[JsonIgnore] public float LevelPercent {
		get {
			GameProperties props = GameProperties.Instance;

			if(level == MaxSkillLevel) {
				return 1f;
			}

			int neededXp = GetNeededXpForLevel(level);
			if(neededXp == 0) {
				return 0f;
			}
			return (float) xp / (float) neededXp;
		}
	}

	[JsonIgnore]
	public int XpToNextLevel {
		get {
			int neededXp = GetNeededXpForLevel(level);
			return Mathf.Clamp(neededXp - xp, 0, neededXp);
		}
	}

	[JsonIgnore] public int MaxSkillLevel { 
		get {
			return 3;
		}
	}
	
	/// <summary>
	/// type of skill the data represents
	/// </summary>
	[JsonIgnore] public SkillType SkillType { 
		get {
			return skillType;
		}
	}

	/// <summary>
	/// current skill level
	/// </summary>
	[JsonIgnore] public int Level { 
		get {
			return level;
		} 
	}

	/// <summary>
	/// total skill xp earned
	/// </summary>
	[JsonIgnore] public int Xp { 
		get {
			return xp;
		} 
	}

	public bool AddXP(int xpAdded) {
		GameProperties props = GameProperties.Instance;

		if(level == MaxSkillLevel) {
			// maintain max skill level
			xp = 0;
			return false;

		} else {
			xp += xpAdded;

			int neededXpLevel = GetNeededXpForLevel(level);

			// At most one level is gained per call. Example: threshold 100 and xp 90, then add 30:
			// xp becomes 120 and levels up, keeping 20 when the next threshold allows it.
			if(xp >= neededXpLevel) {
				LevelUp();
				return true;
			}

			return false;
		}
	}

	public int GetNeededXpForLevel(int level) {
		GameProperties props = GameProperties.Instance;

		if(level == MaxSkillLevel) {
			return 0;
		}

		if(level < 0 || level >= props.skillLevelXP.Length) {
			return 0;
		}

		return props.skillLevelXP[level];
	}

	/// <summary>
	/// Lifts levels below 2 straight to 2 and clears xp; higher levels are left unchanged.
	/// </summary>
	public void Train() {
		if(level < 2) {
			level = 2;
			xp = 0;
		}
	}

	public void LevelUp() {
		GameProperties props = GameProperties.Instance;

		int currentNeededXp = GetNeededXpForLevel(level);
		int nextNeededXp = GetNeededXpForLevel(level + 1);

		// Carried xp is capped at the next threshold. On reaching the cap that threshold is 0, so
		// xp ends at 0.
		xp = Mathf.Clamp(xp - currentNeededXp, 0, nextNeededXp); // carry over xp to next level.
		level = Mathf.Min(level + 1, MaxSkillLevel);
	}
}
