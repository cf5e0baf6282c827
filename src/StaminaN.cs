using UnityEngine;
public static class Statics {
	//Editable Statics
	public static StageDetails selectedStageDetail; // All the detail about selected stage
	public static bool wonMatch; //Won Matchmaking
	public static int starRewardedForMatch; //Stars rewarded for matchmaking
	public static Difficulty chosenStageDifficulty = Difficulty.easy; // Which difficulty the player chose
}

[System.Serializable]
public class StaminaN {
	public string id;
	public int maxStamina;
	public float recoverInterval; // Amount of seconds everytime 1 stamina restock
	public DateTimeData fullRecoverTime = new DateTimeData();
	// The time where everything is recovered

	public int GetCurrentStamina() {
		// No recover time is set.
		if(fullRecoverTime.year == 1) {
			return maxStamina;
		}
		System.TimeSpan differenceInTime = (fullRecoverTime.ToSystemTime() - ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8());
		// Full recovered, reset data.
		if(differenceInTime.TotalSeconds <= 0) {
			fullRecoverTime.Reset();
			return maxStamina;
		}
		else {
			// Each whole interval still remaining costs one point below max: max 5 and interval 60
			// with 130 s left gives 4 - 2 = 2. A remaining time longer than max * interval gives a
			// negative result.
			return (maxStamina - 1) - (int)((float)differenceInTime.TotalSeconds / recoverInterval);
		}
	}

	/// <summary>
	/// Uses an amount of the stamina
	/// </summary>
	public void UseStamina(int _amount) {
		// If no current full recover time, set new recover time.
		if(fullRecoverTime.year == 1) {
			// Recovery time is pushed forward by one interval per point used, so uses accumulate
			// in the stored end time.
			fullRecoverTime = new DateTimeData(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8().AddSeconds(recoverInterval * _amount));
		}
		// Already has existing recover time, add to the full recover time.
		else {
			fullRecoverTime = new DateTimeData(fullRecoverTime.ToSystemTime().AddSeconds(recoverInterval * _amount));
		}
	}

	public void RecoverMaxStamina() {
		fullRecoverTime.Reset();
		SQLManagerN.instance.UpdateStaminaCorou();
	}

	public float GetNextStaminaRecoverTimeSeconds() {
		if (fullRecoverTime.year != 1) {
			// Seconds until the next point: 130 s left with interval 60 gives 10.
			return (float)(fullRecoverTime.ToSystemTime() - ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8()).TotalSeconds % recoverInterval;
		} else {
			return 0f;
		}
	}
}
