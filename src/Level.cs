/*
 * Registers each inspector-listed object with the base level on start, then drops the array.
 */
using UnityEngine;

public class Level : LevelBase
{
    public GameObject[] aInteractiveObjects;
	protected override void OnStart ()
    {
        foreach (GameObject go in aInteractiveObjects)
        {
            AddInteractiveObject(go);
        }

        aInteractiveObjects = null;
	}
}
