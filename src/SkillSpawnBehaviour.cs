/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class SkillSpawnBehaviour : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
		
	}
}
