/*
 * Empty marker component that projectiles look for to recognise a minion body collider.
 */
using UnityEngine;

public class MinionBodyTriggerN : MonoBehaviour 
{
}
