/*
 * Adds 1 to MyPlayer.instance.time about once a second from Start onward. WaitForSeconds uses
 * scaled time, so counting pauses when the time scale is 0.
 */
using UnityEngine;
using System.Collections;

public class UpdateGameTime : MonoBehaviour {

    const long TIME = 1;

	// Use this for initialization
	void Start () {
        StartCoroutine(UpdateTime());
	}


    IEnumerator UpdateTime()
    {
        while (true)
        {
            MyPlayer.instance.time += TIME;
			yield return new WaitForSeconds(1);
        }
	}
}
