/*
 * Lets an object two levels below a ForImageTarget object trigger that object's Restart.
 */
using UnityEngine;

public class Reflash: MonoBehaviour
{
	public void DebugRenderer()
	{
        transform.parent.parent.GetComponent<ForImageTarget>().Restart();
    }
}
