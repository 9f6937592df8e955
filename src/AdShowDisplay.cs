/*
 * Component that shows a named content once after DelayTime seconds and then destroys its own
 * GameObject; a delay of zero shows it in Start.
 */
using UnityEngine;

public class AdShowDisplay : MonoBehaviour
{
	public string		ContentName;
	public int			DelayTime;
	
	private System.TimeSpan Timer;
	
	// Use this for initialization
	void Start()
	{
		if(DelayTime == 0)
		{
			ShowContent();
		}
		
		Timer = System.TimeSpan.FromSeconds(DelayTime);
	}
	
	private void ShowContent()
	{
		AdShow.ShowContent(ContentName);
		// Destroy takes effect only at frame end, so turning the component off first stops Update
		// from showing the content a second time.
		enabled = false;
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update()
	{
		Timer -= System.TimeSpan.FromSeconds(Time.deltaTime);
		if(Timer <= System.TimeSpan.Zero)
		{
			ShowContent();
		}
	}
}
