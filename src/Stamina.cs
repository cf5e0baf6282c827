using UnityEngine;

/// <summary>
/// Counter that gains one point each time its countdown reaches zero, up to maxStamina.
/// </summary>
[System.Serializable]
public class Stamina
{
    /// <summary>
    /// The maximum stamina / energy that can be held
    /// </summary>
    public int maxStamina;

    /// <summary>
    /// The timer that determines when the stamina is recovered
    /// </summary>
    public int staminaRecoveryInterval;

    protected int currentStamina;
    protected float recoverTimeLeft;

    public Stamina(int _maxStamina, int _staminaRecoveryInterval)
    {
        maxStamina = _maxStamina;
        currentStamina = maxStamina;
        staminaRecoveryInterval = _staminaRecoveryInterval;
        recoverTimeLeft = staminaRecoveryInterval;
    }

    /// <summary>
    /// Returns the stamina amount the player currently has
    /// </summary>
    /// <returns></returns>
    public int GetCurrentStamina()
    {
        return currentStamina;
    }

    /// <summary>
    /// Return the time left until stamina recovery
    /// </summary>
    /// <returns></returns>
    public float GetRecoverTimeLeft()
    {
        return recoverTimeLeft;
    }

    /// <summary>
    /// Decrements recovery timer, increase stamina when countdown ends
    /// </summary>
    public void DecrementRecoverTime()
    {
        recoverTimeLeft -= Time.deltaTime;

        if (recoverTimeLeft <= 0)
        {
            IncreaseCurrentStamina();
            // Any overshoot past zero is dropped, so one frame grants at most one point.
            recoverTimeLeft = staminaRecoveryInterval;
        }
    }

    /// <summary>
    /// Decrements recovery timer, increase stamina when countdown ends
    /// </summary>
    public void DecrementRecoverTime(int _secondsPassed)
    {
        // Offline catch-up: each whole interval elapsed grants one point. With a 300 s interval,
        // 40 s left and 700 s passed, this gives 3 points and leaves 240 s.
        recoverTimeLeft -= _secondsPassed;

        while (recoverTimeLeft <= 0)
        {
            IncreaseCurrentStamina();

            // Once full, the timer resets to a whole interval so the loop ends and no extra time
            // is banked.
            if (currentStamina < maxStamina)
                recoverTimeLeft += staminaRecoveryInterval;

            else
                recoverTimeLeft = staminaRecoveryInterval;
        }
    }

    /// <summary>
    /// Sets the countdown time for stamina recovery
    /// </summary>
    /// <param name="_recoverTime"></param>
    public void SetRecoverTime(int _recoverTime)
    {
        recoverTimeLeft = _recoverTime;
    }

    /// <summary>
    /// Sets the stamina amount the player currently has
    /// </summary>
    /// <param name="_stamina"></param>
    public void SetCurrentStamina(int _stamina)
    {
        currentStamina = _stamina;
    }

    /// <summary>
    /// Decreases by 1 (unless it is already 0)
    /// </summary>
    public void DecreaseCurrentStamina()
    {
        // Only a zero or negative value is refused.
        if (currentStamina <= 0)
            return;

        currentStamina--;
    }

    /// <summary>
    /// Decreases by decrement (unless there is not enough)
    /// </summary>
    public void DecreaseCurrentStamina(int _decrement)
    {
        if (currentStamina < _decrement)
            return;

        currentStamina -= _decrement;
    }

    /// <summary>
    /// Fills up the stamina to the max
    /// </summary>
    public void FillMaxStamina()
    {
        currentStamina = maxStamina;
        recoverTimeLeft = staminaRecoveryInterval;
    }

    /// <summary>
    /// Increases stamina by 1 (unless it is already at max)
    /// </summary>
    public void IncreaseCurrentStamina()
    {
        if (currentStamina >= maxStamina)
            return;

        currentStamina++;
    }

    /// <summary>
    /// Increases stamina by increment (unless it is already at max)
    /// </summary>
    public void IncreaseCurrentStamina(int _increment)
    {
        // Only checks before adding, so 9 plus 3 with a max of 10 gives 12.
        if (currentStamina >= maxStamina)
            return;

        currentStamina += _increment;
    }
}

[System.Serializable]
public class WorldStamina : Stamina
{
    public int worldIndex;

    public WorldStamina(int _maxEnergy, int _energyRecoveryInterval, int _worldIndex) : base(_maxEnergy, _energyRecoveryInterval)
    {
        worldIndex = _worldIndex;
    }

    /// <summary>
    /// Decrements recovery timer, increase stamina when countdown ends
    /// </summary>
    public new void DecrementRecoverTime()
    {
        recoverTimeLeft -= Time.deltaTime;

        if (recoverTimeLeft <= 0)
        {
            // Resolves to this class's IncreaseCurrentStamina, so the new count is saved too.
            IncreaseCurrentStamina();
            recoverTimeLeft = staminaRecoveryInterval;

            if (MenuUiManager.singleton != null)
                MenuUiManager.singleton.SetWorldStaminaText();
        }

        // Saves whenever the truncated timer is a multiple of 20; this holds for every frame in
        // that second, so the file is written many times per second.
        if ((int)recoverTimeLeft % 20 == 0)
        {
            SaveDataManager.singleton.saveData.currentWorldEnergyTimers[worldIndex] = (int)recoverTimeLeft;
            SaveDataManager.singleton.SaveFile();
        }
    }

    /// <summary>
    /// Decrements recovery timer, increase stamina when countdown ends
    /// </summary>
    public new void DecrementRecoverTime(int _secondsPassed)
    {
        recoverTimeLeft -= _secondsPassed;

        while (recoverTimeLeft <= 0)
        {
            IncreaseCurrentStamina();

            if (currentStamina < maxStamina)
                recoverTimeLeft += staminaRecoveryInterval;

            else
                recoverTimeLeft = staminaRecoveryInterval;
        }

        // Always saves after offline catch-up so the adjusted timer survives another restart.
        SaveDataManager.singleton.saveData.currentWorldEnergyTimers[worldIndex] = (int)recoverTimeLeft;
        SaveDataManager.singleton.SaveFile();
    }

    /// <summary>
    /// Decreases by 1 (unless it is already 0)
    /// </summary>
    public new void DecreaseCurrentStamina()
    {
        base.DecreaseCurrentStamina();

        SaveDataManager.singleton.saveData.currentWorldEnergies[worldIndex] = currentStamina;
        SaveDataManager.singleton.SaveFile();
    }

    /// <summary>
    /// Decreases by decrement (unless there is not enough)
    /// </summary>
    public new void DecreaseCurrentStamina(int _decrement)
    {
        base.DecreaseCurrentStamina(_decrement);

        SaveDataManager.singleton.saveData.currentWorldEnergies[worldIndex] = currentStamina;
        SaveDataManager.singleton.SaveFile();
    }

    /// <summary>
    /// Increases stamina by 1 (unless it is already at max)
    /// </summary>
    public new void IncreaseCurrentStamina()
    {
        base.IncreaseCurrentStamina();

        SaveDataManager.singleton.saveData.currentWorldEnergies[worldIndex] = currentStamina;
        SaveDataManager.singleton.SaveFile();
    }

    /// <summary>
    /// Increases stamina by increment (unless it is already at max)
    /// </summary>
    public new void IncreaseCurrentStamina(int _increment)
    {
        base.IncreaseCurrentStamina(_increment);

        SaveDataManager.singleton.saveData.currentWorldEnergies[worldIndex] = currentStamina;
        SaveDataManager.singleton.SaveFile();
    }

    /// <summary>
    /// Fills up the stamina to the max
    /// </summary>
    public new void FillMaxStamina()
    {
        base.FillMaxStamina();

        SaveDataManager.singleton.saveData.currentWorldEnergies[worldIndex] = currentStamina;
        SaveDataManager.singleton.SaveFile();
    }
}

[System.Serializable]
public class EventStamina : Stamina
{
    public int eventIndex;

    public EventStamina(int _maxEnergy, int _energyRecoveryInterval, int _eventIndex) : base(_maxEnergy, _energyRecoveryInterval)
    {
        eventIndex = _eventIndex;
    }

    /// <summary>
    /// Decrements recovery timer, increase stamina when countdown ends
    /// </summary>
    public new void DecrementRecoverTime()
    {
        recoverTimeLeft -= Time.deltaTime;

        if (recoverTimeLeft <= 0)
        {
            IncreaseCurrentStamina();
            recoverTimeLeft = staminaRecoveryInterval;

            if (MenuUiManager.singleton != null)
            {
                switch (eventIndex)
                {
                    case 0:
                        MenuUiManager.singleton.SetCnyEventStaminaText();
                        break;

                    default:
                        break;
                }
            }
        }

        if ((int)recoverTimeLeft % 20 == 0)
        {
            SaveDataManager.singleton.saveData.currentEventEnergyTimers[eventIndex] = (int)recoverTimeLeft;
            SaveDataManager.singleton.SaveFile();
        }
    }

    /// <summary>
    /// Decrements recovery timer, increase stamina when countdown ends
    /// </summary>
    public new void DecrementRecoverTime(int _secondsPassed)
    {
        recoverTimeLeft -= _secondsPassed;

        while (recoverTimeLeft <= 0)
        {
            IncreaseCurrentStamina();

            if (currentStamina < maxStamina)
                recoverTimeLeft += staminaRecoveryInterval;

            else
                recoverTimeLeft = staminaRecoveryInterval;
        }

        SaveDataManager.singleton.saveData.currentEventEnergyTimers[eventIndex] = (int)recoverTimeLeft;
        SaveDataManager.singleton.SaveFile();
    }

    /// <summary>
    /// Decreases by 1 (unless it is already 0)
    /// </summary>
    public new void DecreaseCurrentStamina()
    {
        base.DecreaseCurrentStamina();

        SaveDataManager.singleton.saveData.currentEventEnergies[eventIndex] = currentStamina;
        SaveDataManager.singleton.SaveFile();
    }

    /// <summary>
    /// Decreases by decrement (unless there is not enough)
    /// </summary>
    public new void DecreaseCurrentStamina(int _decrement)
    {
        base.DecreaseCurrentStamina(_decrement);

        SaveDataManager.singleton.saveData.currentEventEnergies[eventIndex] = currentStamina;
        SaveDataManager.singleton.SaveFile();
    }

    /// <summary>
    /// Increases stamina by 1 (unless it is already at max)
    /// </summary>
    public new void IncreaseCurrentStamina()
    {
        base.IncreaseCurrentStamina();

        SaveDataManager.singleton.saveData.currentEventEnergies[eventIndex] = currentStamina;
        SaveDataManager.singleton.SaveFile();
    }

    /// <summary>
    /// Increases stamina by increment (unless it is already at max)
    /// </summary>
    public new void IncreaseCurrentStamina(int _increment)
    {
        base.IncreaseCurrentStamina(_increment);

        SaveDataManager.singleton.saveData.currentEventEnergies[eventIndex] = currentStamina;
        SaveDataManager.singleton.SaveFile();
    }

    /// <summary>
    /// Fills up the stamina to the max
    /// </summary>
    public new void FillMaxStamina()
    {
        base.FillMaxStamina();

        SaveDataManager.singleton.saveData.currentEventEnergies[eventIndex] = currentStamina;
        SaveDataManager.singleton.SaveFile();
    }
}
