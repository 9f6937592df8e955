/*
 * Component that requests a named content after DelayTime seconds and then destroys itself.
 * CreateRequest creates one from a prefab.
 */
using UnityEngine;

public class AdShowRequest : MonoBehaviour
{
	public string		ContentName;
	public int			DelayTime;
	
	private System.TimeSpan Timer;
	
	// Use this for initialization
	void Start()
	{
		// Kept across scene loads so a delayed request still runs after a scene change.
		DontDestroyOnLoad(gameObject);
		
		if(DelayTime == 0)
		{
			RequestContent();
		}
		
		Timer = System.TimeSpan.FromSeconds(DelayTime);
	}
	
	private void RequestContent()
	{
		Debug.Log("AdShow.RequestContent");
		AdShow.RequestContent(ContentName);
		enabled = false;
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update()
	{
		Timer -= System.TimeSpan.FromSeconds(Time.deltaTime);
		if(Timer <= System.TimeSpan.Zero)
		{
			RequestContent();
		}
	}
	
	/// <summary>
	/// Needs a prefab named "AdShowRequest" in Resources that has this component. Unity calls Start
	/// later than Instantiate, so the fields set here are already in place when Start reads them.
	/// </summary>
	public static void CreateRequest(string contentName, int delay)
	{
		Debug.Log("CreateRequest - delay: " + delay);
		
		GameObject _newObject = Instantiate(Resources.Load("AdShowRequest"), 
					Vector3.zero, Quaternion.identity) as GameObject;
			
		AdShowRequest _request = _newObject.GetComponent<AdShowRequest>();
		_request.ContentName = contentName;
		_request.DelayTime = delay;
	}
}
