/*
 * Scene-core database of skill assets. During async initialization it can force every skill to
 * level 10, attaches upgrade gold cost tables by rarity and normalizes the projectile setting of
 * spawn skills, then calls InitEnd. GetSkill looks skills up by id.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class SkillDatabase : SceneCoreObject
{
	public static SkillDatabase instance
	{
		get;
		private set;
	}

	[Tooltip("If true, skill level 10, else skill level 0 except skill 1.")]
	public bool skillLevel10 = false;
	
	public SkillN[] skills;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;

			if (transform.parent == null)
			{
				DontDestroyOnLoad(gameObject);
			}
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// When skillLevel10 is false, levels stay as set on the assets.
	/// </summary>
	override protected IEnumerator InitializeAsyncRoutine()
    {
		// Nine upgrade costs per rarity, each rarity doubling the one below: rare 400 against
		// common 200. All skills of one rarity share the same array instance, so changing one
		// entry changes it for all of them.
		int[] commonGold = new int[9] { 200, 400, 1000, 2000, 4000, 8000, 16000, 40000, 80000 };
		int[] rareGold = new int[9] { 400, 800, 2000, 4000, 8000, 16000, 32000, 80000, 160000 };
		int[] epicGold = new int[9] { 800, 1600, 4000, 8000, 16000, 32000, 64000, 160000, 320000 };
		int[] uniqueGold = new int[9] { 1600, 3200, 8000, 16000, 32000, 64000, 128000, 320000, 640000 };

		foreach (var skill in skills)
		{
			if (skillLevel10)
			{
				skill.level = 10;
			}

			// Legendary has no case and keeps whatever cost array it already had.
			switch (skill.rarity)
			{
				case Rarity.Common:
					skill.upgradeGoldCost = commonGold;
					break;
				case Rarity.Rare:
					skill.upgradeGoldCost = rareGold;
					break;
				case Rarity.Epic:
					skill.upgradeGoldCost = epicGold;
					break;
				case Rarity.Unique:
					skill.upgradeGoldCost = uniqueGold;
					break;
			}

			if (skill.type == SkillTypeN.spawn)
			{
				// 0 and -1 are treated as unset and replaced by 9999, a level far above the other
				// values.
				if (skill.projectileCountIncreaseLevel == 0 || skill.projectileCountIncreaseLevel == -1)
				{
					skill.projectileCountIncreaseLevel = 9999;
				}
			}
		}

		InitEnd();

        yield break;
	}


	/// <summary>
	/// Linear search by id. A missing id is logged as an error and returns null, so callers must
	/// handle null.
	/// </summary>
	public SkillN GetSkill(string _id)
	{
		for(int i = 0; i < skills.Length; i++)
		{
			if(skills[i].id == _id)
			{
				return skills[i];
			}
		}

		Debug.LogError("No skills with id : '" + _id + "' in database.");
		return null;
	}
}
