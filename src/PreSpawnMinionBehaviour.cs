/*
 * Builds a hidden preview of the three minions a player can place and moves it under the touch
 * point. Start instantiates one child model per slot for the selected summoner and turns off each
 * model's Collider and NavMeshAgent. It then deactivates the whole object. Callers activate it
 * later, move it with LerpToTouchPoint or SetPosition, and pick the visible model with
 * SwitchModel. The models array is filled once by Start, so the object must start active for Start
 * to run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class PreSpawnMinionBehaviour : MonoBehaviour
{
    [SerializeField] private Vector2 referenceResolution;
    [SerializeField] private PreSpawnMinion[] prefabsList;
    [SerializeField] private float nameTextYOffset =10;
    [SerializeField] private Color activeColor = Color.white;
    [SerializeField] private Color inactiveColor = Color.grey;

    private GameObject[] model;
    private bool activated;
    private int touchIndex;

    void Start()
    {
        model = new GameObject[3];
        Summoner _chosen = SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex];

        for (int i = 0; i < 3; i++)
        {
            if (!MinionSpawner.singleton.isTutorial)
            {
                // A slot whose minion name matches no prefab entry keeps a null model, and
                // SwitchModel then fails on it.
                for (int j = 0; j < prefabsList.Length; j++)
                {
                    if (prefabsList[j].name == _chosen.minion[i].name)
                    {

                        model[i] = Instantiate(prefabsList[j].prefab, transform.position, transform.rotation);
                        model[i].transform.SetParent(transform);
                        if (model[i].GetComponent<Collider>() != null)
                        {
                            model[i].GetComponent<Collider>().enabled = false;
                        }
                        if (model[i].GetComponent<NavMeshAgent>() != null)
                        {
                            model[i].GetComponent<NavMeshAgent>().enabled = false;
                        }

                        break;
                    }
                }
            }
            else
            {
                // In the tutorial the first three prefabs are used in order, so prefabsList needs
                // at least three entries.
                model[i] = Instantiate(prefabsList[i].prefab, transform.position, transform.rotation);
                model[i].transform.SetParent(transform);
                if (model[i].GetComponent<Collider>() != null)
                {
                    model[i].GetComponent<Collider>().enabled = false;
                }
                if (model[i].GetComponent<NavMeshAgent>() != null)
                {
                    model[i].GetComponent<NavMeshAgent>().enabled = false;
                }

            }

        }

        gameObject.SetActive(false);
    }

    public void LerpToTouchPoint(Vector3 _position, float _lerpRate, float _snapRange)
    {
        if (transform.position == _position)
            return;

        Vector3 _newPos = transform.position;
        Vector3 _touchPos = _position;
        _touchPos.y = _newPos.y;

        // The target's y is replaced by the object's own height, so only x and z follow the touch.
        // Example: lerpRate 10 and a 0.02 s frame move it 20% of the remaining gap. Once it is
        // within snapRange it jumps onto the point.
        if (Vector3.Distance(_newPos, _touchPos) <= _snapRange)
            _newPos = _touchPos;
        else
            _newPos = Vector3.Lerp(_newPos, _touchPos, _lerpRate * Time.deltaTime);

        transform.position = _newPos;
    }

    public void SetPosition(Vector3 _position)
    {
        transform.position = new Vector3(_position.x, transform.position.y, _position.z);
    }

    public void SwitchModel(int _index)
    {
        for (int i = 0; i < 3; i++)
        {
            // An index outside 0 to 2 hides all three models.
            model[i].SetActive(i == _index);
        }
    }
}
