/*
 * A UI icon that, once startMove is set, steps toward mpBarPos each frame and, within 5 units,
 * restores restoreAmount mana through PlayerStat and despawns.
 */
using UnityEngine;

public class ManaObjectBehaviour : UIPoolObject
{
    [SerializeField]
    float moveSpeed = 5f;

    public bool startMove { get; set; }

    public Vector2 mpBarPos { get; set; }

    public int restoreAmount { get; set; }


    void Update()
    {
        if (!startMove)
            return;

        rectTransform.anchoredPosition += (mpBarPos - rectTransform.anchoredPosition).normalized * moveSpeed;

        if (Vector2.Distance(rectTransform.anchoredPosition, mpBarPos) <= 5)
        {
            PlayerStat.instance.StarRestoreMana(restoreAmount);
            Despawn();
        }
    }

    void OnDisable()
    {
        // Cleared on disable so a reused icon waits to be sent again.
        startMove = false;
    }
}
