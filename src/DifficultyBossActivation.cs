/*
 * Picks the boss set for the chosen difficulty when the scene wakes. In Awake it reads the
 * difficulty from SelectedStage, gives the matching main boss and any assigned left and right
 * bosses to the MinionSpawner, and activates their GameObjects. Bosses from the other difficulties
 * stay as they are.
 */
using UnityEngine;

public class DifficultyBossActivation : MonoBehaviour {

    /// <summary>
    /// Holds the first instance whose Awake runs; any later instance leaves it unchanged.
    /// </summary>
    public static DifficultyBossActivation instance;

    [SerializeField]
    public BossBehaviour easyBoss;
    [SerializeField]
    public BossBehaviour easyLeftBoss;
    [SerializeField]
    public BossBehaviour easyRightBoss;
    [SerializeField]
    public BossBehaviour mediumBoss;
    [SerializeField]
    public BossBehaviour mediumLeftBoss;
    [SerializeField]
    public BossBehaviour mediumRightBoss;
    [SerializeField]
    public BossBehaviour hardBoss;
    [SerializeField]
    public BossBehaviour hardLeftBoss;
    [SerializeField]
    public BossBehaviour hardRightBoss;

    /// <summary>
    /// Its mainBoss, leftBoss and rightBoss fields are written here during Awake.
    /// </summary>
    [SerializeField]
    private MinionSpawner minionSpawner;


    private SelectedStage selectedStage;

    void Awake()
    {
        if(!instance)
        {
            instance = this; 
        }

        // SelectedStage.instance must already be set when this runs, because it is read on the
        // next line without a null check.
        selectedStage = SelectedStage.instance;

        // Difficulty 0 picks the easy set and 1 the medium set; any other value, such as 2 or -1,
        // falls through to the hard set.
        if(selectedStage.selectedDifficulty == 0)
        {
            minionSpawner.mainBoss = easyBoss;
            easyBoss.gameObject.SetActive(true);

            // Side bosses are optional. An empty slot leaves the spawner's matching field as it
            // was and activates nothing.
            if(easyLeftBoss)
            {
                minionSpawner.leftBoss = easyLeftBoss;
                easyLeftBoss.gameObject.SetActive(true);
            }

            if(easyRightBoss)
            {
                minionSpawner.rightBoss = easyRightBoss;
                easyRightBoss.gameObject.SetActive(true);
            }   
        }
        else if(selectedStage.selectedDifficulty == 1)
        {
            minionSpawner.mainBoss = mediumBoss;
            mediumBoss.gameObject.SetActive(true);

            if(mediumLeftBoss)
            {
                minionSpawner.leftBoss = mediumLeftBoss;
                mediumLeftBoss.gameObject.SetActive(true);
            }

            if(mediumRightBoss)
            {
                minionSpawner.rightBoss = mediumRightBoss;
                mediumRightBoss.gameObject.SetActive(true);
            }
        }
        else
        {
            minionSpawner.mainBoss = hardBoss;
            hardBoss.gameObject.SetActive(true);

            if(hardLeftBoss)
            {
                minionSpawner.leftBoss = hardLeftBoss;
                hardLeftBoss.gameObject.SetActive(true);
            }

            if(hardRightBoss)
            {
                minionSpawner.rightBoss = hardRightBoss;
                hardRightBoss.gameObject.SetActive(true);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
