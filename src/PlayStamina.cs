/*
 * A persistent singleton holding five world stamina counters and one event counter, addressed by
 * array index. Start loads each counter and its timer from save data and replays the seconds
 * elapsed since the save time, as reported by ServerTimeGetter. After that, Update ticks the timer
 * of any counter below its maximum. Other code spends, reads, formats and refills the counters
 * through the index-based methods, and the WorldStamina and EventStamina methods write each change
 * back into save data.
 */
using UnityEngine;

public class PlayStamina : MonoBehaviour
{
    public static PlayStamina singleton { get; private set; }

    SaveDataManager SaveDataManager;

    WorldStamina[] worldStaminas;
    EventStamina[] eventStaminas;

    void Awake()
    {
        InitialiseSingleton();

        worldStaminas = new WorldStamina[] { new WorldStamina(10, 300, 0),//5mins
                                             new WorldStamina(10, 300, 1),
                                             new WorldStamina(10, 300, 2),
                                             new WorldStamina(10, 300, 3),
                                             new WorldStamina(10, 300, 4)
        };

        eventStaminas = new EventStamina[] { new EventStamina(5, 17292, 0)};//4hours48mins12secs
    }

    void Start()
    {
        // Looked up in Start, after Awake has run on the objects loaded with the scene, so the
        // save manager's singleton can be read here.
        SaveDataManager = global::SaveDataManager.singleton;
        SetStaminaFromSaveData();
    }

    void Update()
    {
        foreach (WorldStamina _worldStamina in worldStaminas)
        {
            // The 10 here and the 5 below repeat the maxima passed in Awake and must change with
            // them.
            if (_worldStamina.GetCurrentStamina() < 10)
                _worldStamina.DecrementRecoverTime();
        }

        foreach (EventStamina _eventStamina in eventStaminas)
        {
            if (_eventStamina.GetCurrentStamina() < 5)
                _eventStamina.DecrementRecoverTime();
        }
    }

    void InitialiseSingleton()
    {
        if (singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void SetStaminaFromSaveData()
    {
        SaveData saveData = SaveDataManager.saveData;
        // Element i of each array reads element i of the matching saved arrays, so those need at
        // least as many entries as there are counters.
        int currentIndex = 0;

        // how long the player has been offline
        int timeOfflineInSeconds = (int)(ServerTimeGetter.singleton.GetCurrentDateTime() - saveData.saveTime.ToSystemTime()).TotalSeconds;

        foreach (WorldStamina _worldStamina in worldStaminas)
        {
            _worldStamina.SetCurrentStamina(saveData.currentWorldEnergies[currentIndex]);
            _worldStamina.SetRecoverTime(saveData.currentWorldEnergyTimers[currentIndex]);

            // A full counter keeps its saved timer and skips the offline replay.
            if (_worldStamina.GetCurrentStamina() >= 10)
            {
                currentIndex++;
                continue;
            }

            // Example: 7 stamina, 120 s left and 1000 s offline give -880; the loop adds a point
            // and 300 s twice (8 at -580, 9 at -280), then the third point reaches 10 and the
            // timer resets to 300.
            _worldStamina.DecrementRecoverTime(timeOfflineInSeconds);
            currentIndex++;
        }

        currentIndex = 0;

        foreach (EventStamina _eventStamina in eventStaminas)
        {
            _eventStamina.SetCurrentStamina(saveData.currentEventEnergies[currentIndex]);
            _eventStamina.SetRecoverTime(saveData.currentEventEnergyTimers[currentIndex]);

            if (_eventStamina.GetCurrentStamina() >= 5)
            {
                currentIndex++;
                continue;
            }

            _eventStamina.DecrementRecoverTime(timeOfflineInSeconds);
            currentIndex++;
        }
    }

    public void ConsumeWorldStamina(int _worldIndex)
    {
        worldStaminas[_worldIndex].DecreaseCurrentStamina();
    }

    /// <summary>
    /// Per Stamina, this form removes nothing when fewer than _staminaConsumed remain, while the
    /// single form removes one unless already at zero.
    /// </summary>
    public void ConsumeWorldStamina(int _worldIndex, int _staminaConsumed)
    {
        worldStaminas[_worldIndex].DecreaseCurrentStamina(_staminaConsumed);
    }

    public void ConsumeEventStamina(int _eventIndex)
    {
        eventStaminas[_eventIndex].DecreaseCurrentStamina();
    }

    public void ConsumeEventStamina(int _eventIndex, int _staminaConsumed)
    {
        eventStaminas[_eventIndex].DecreaseCurrentStamina(_staminaConsumed);
    }

    public int GetWorldCurrentStamina(int _worldIndex)
    {
        return worldStaminas[_worldIndex].GetCurrentStamina();
    }

    public int GetEventCurrentStamina(int _eventIndex)
    {
        return eventStaminas[_eventIndex].GetCurrentStamina();
    }

    public float GetWorldStaminaRecoverTimeF(int _worldIndex)
    {
        return worldStaminas[_worldIndex].GetRecoverTimeLeft();
    }

    public string GetWorldStaminaRecoverTime(int _worldIndex )
    {
        float seconds = worldStaminas[_worldIndex].GetRecoverTimeLeft();

        // Minutes and zero-padded seconds, e.g. 125 s gives "2:05".
        return ((int)(seconds / 60)) + ":" + ((seconds % 60f) >= 10 ? ((int)(seconds % 60)).ToString() : "0" + (int)(seconds %60));
    }

    public float GetEventStaminaRecoverTimeF(int _eventIndex)
    {
        return eventStaminas[_eventIndex].GetRecoverTimeLeft();
    }

    public string GetEventStaminaRecoverTime(int _eventIndex)
    {
        float seconds = eventStaminas[_eventIndex].GetRecoverTimeLeft();

        // Hours, then zero-padded minutes and seconds, e.g. 3725 s gives "1:02:05".
        return ((int)(seconds / 60 / 60)) + ":" + ((seconds / 60 % 60f) >= 10 ? ((int)(seconds / 60 % 60f)).ToString() : "0" + (int)(seconds / 60f % 60f)) + ":" + ((seconds % 60f) >= 10 ? ((int)(seconds % 60)).ToString() : "0" + (int)(seconds % 60));
    }

    public void RecoverWorldStamina(int _worldIndex)
    {
        // Refilling also resets the timer to a full interval.
        worldStaminas[_worldIndex].FillMaxStamina();
    }

    public void RecoverEventStamina(int _eventIndex)
    {
        eventStaminas[_eventIndex].FillMaxStamina();
    }
}
