using UnityEngine;

/// <summary>
/// Turns the first two fingers on the summon land into the hero's attack and summon positions for
/// MinionSpawner: a touch that begins on the land attacks and starts a charge, and lifting it
/// releases the summon there. While canTouch is off, touches are not read and no pointer counts as
/// touching.
/// </summary>
public class TouchInputManager : MonoBehaviour
{
    public static TouchInputManager singleton;
    public static bool canTouch = true;

    [SerializeField] LayerMask landMask;
    [SerializeField] Vector2 canvasReferenceResolution = new Vector2(720, 1280);

    bool[] touching = new bool[2];
    Vector3[] summonPos = new Vector3[2];

    void Awake()
    {
        singleton = this;
        canTouch = true;
    }

    void Update()
    {
        if (!canTouch)
        {
            touching[0] = touching[1] = false;
            return;
        }

        foreach (Touch touch in Input.touches)
        {
            int id = touch.fingerId;
            if (id < 0 || id > 1) continue;

            RaycastHit hit;
            bool onLand = Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit, 100f, landMask);
            if (onLand) summonPos[id] = hit.point;

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    if (!onLand) break;
                    touching[id] = true;
                    MinionSpawner.singleton.SpawnProjectile();
                    MinionSpawner.singleton.EnableChargeCircle(id, UsefulFunction.WorldPosToCanvasPos(summonPos[id], canvasReferenceResolution));
                    break;

                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    if (!touching[id]) break;
                    touching[id] = false;
                    MinionSpawner.singleton.ReleaseTouch(id, touch.position.x, touch.phase == TouchPhase.Ended && onLand);
                    break;
            }
        }
    }

    public bool IsPointerTouching(int _id)
    {
        return touching[_id];
    }

    public Vector3 GetSummonPos(int _id)
    {
        return summonPos[_id];
    }
}
