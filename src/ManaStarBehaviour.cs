using UnityEngine;

/// <summary>
/// The star an enemy minion drops when it dies: it flies to the hero and gives manaDrop mana.
/// </summary>
public class ManaStarBehaviour : MonoBehaviour
{
    public int manaDrop;

    [SerializeField] float speed = 10f;

    public void Activate(Vector3 _position)
    {
        transform.position = _position;
        gameObject.SetActive(true);
    }

    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, PlayerStat.instance.playerPosition, speed * Time.deltaTime);

        if (transform.position == PlayerStat.instance.playerPosition)
        {
            PlayerStat.instance.StarRestoreMana(manaDrop);
            gameObject.SetActive(false);
        }
    }
}
