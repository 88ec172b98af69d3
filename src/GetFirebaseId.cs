/*
 * Requests the Firebase instance token once at startup and logs it when the asynchronous request
 * completes.
 */
using System.Threading.Tasks;
using Firebase.InstanceId;
using UnityEngine;

public class GetFirebaseId : MonoBehaviour {
	
	// Use this for initialization
	protected void Start () {
        Task<string> task = FirebaseInstanceId.DefaultInstance.GetTokenAsync();
        task.ContinueWith(t => {
            Debug.Log("Firebase token : " + t.Result);
        });
    }
}
