/*
 * Runs actions queued from any thread on Unity's main thread. A coroutine started in Awake drains
 * a shared static queue every tenth of a second of real time. AddAction, Clear and the drain loop
 * all lock that same queue. The object persists across scene loads and relays focus and quit
 * callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoOnMainThread : MonoBehaviour {

	public static readonly Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action>();

	// Use this for initialization
	void Awake ()
	{
		var objs = FindObjectsOfType<DoOnMainThread>();
		if(objs.Length>1){
			Destroy (this.gameObject);
			return;
		}
		DontDestroyOnLoad (this.gameObject);
		StartCoroutine(MyFixedUpdate());
	}


	IEnumerator MyFixedUpdate ()
	{
		while(true){
			// The lock is held while actions run, so AddAction calls from other threads wait until
			// the whole queue is empty.
			lock(ExecuteOnMainThread){
				while(ExecuteOnMainThread.Count >0) {
					System.Action currentAction;
					currentAction = ExecuteOnMainThread.Dequeue();
					if(currentAction!=null){
						currentAction.Invoke();
					}
					else{
						MyDebug.LogError("DoOnMainThread action == null");
					}
				}
			}
			// A real-time wait keeps draining the queue while Time.timeScale is zero.
			yield return new WaitForSecondsRealtime(0.1f);
		}
	}

	public static void AddAction(System.Action action){
		if(action==null){
			Debug.LogError("AddAction == null");
		}
		lock(ExecuteOnMainThread){
			ExecuteOnMainThread.Enqueue(action);
		}
	}

	public static void Clear(){
		lock(ExecuteOnMainThread){
			ExecuteOnMainThread.Clear();
		}
	}
	
	private void OnApplicationFocus(bool focusStatus) 
	{
		MyAppodeal.OnApplicationFocus(focusStatus);
		MyOpenURL.OnApplicationFocus(focusStatus);
	}

	void OnApplicationQuit()
	{
		MApplication.instance.OnApplicationQuit();
		Debug.Log("Application ending after " + Time.time + " seconds");
	}

}
