/*
 * Base component for every ad provider. Initialize registers the first instance of each provider
 * class with AdShow and keeps it alive across scene loads, and Reject or a failed check destroys
 * the others. Subclasses supply the content calls and store the initialized flag. Replies from
 * native code arrive in Response, which sends text starting with a brace through a small parser
 * into AdShow.JsonResponse and sends anything else to AdShow.ProviderResponse.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable()]
public abstract class AdShowProvider : MonoBehaviour
{
    /* Properties */
	
	protected float timer;
	
	protected abstract bool     initialized { get; set; }
	
	public abstract string      ProviderName { get; }
	public abstract string      Version { get; }
	
	public abstract string[]    RequiredPermissions { get; }
	public abstract string[]    OptionalPermissions { get; }
	
	public abstract string[]    RequiredFrameworks { get; }
	public abstract string[]    OptionalFrameworks { get; }
    
    /* Abstract Methods */
    
	public abstract void		RequestContent(AdShowContent content);
	public abstract void		ShowContent(AdShowContent content);
	public abstract void		HideContent(AdShowContent content);
	public abstract void		DestroyContent(AdShowContent content);
	
	public abstract bool        IsContentReady(AdShowContent content);
	
	/* Mediation Methods */
	
	public virtual void StartSession()
	{
		AdShow.StartBanners();
	}
	
	public virtual void StopSession()
	{
		AdShow.StopBanners();
	}
	
	public virtual void DestroySession()
	{
		
	}
	
	public virtual void AddTestDevice(string deviceId)
	{
		
	}
	
	public virtual void Initialize()
	{
		Debug.Log("AdShowProvider.Initialize(" + ProviderName + ") - " + (initialized ? "Initialized" : "Not initialized"));
		// An instance is registered only if its class has not initialized yet and it sits under a
		// parent, the mediation object; otherwise it is destroyed.
		if(!initialized && transform.parent != null)
		{
			Debug.Log("AdShowProvider.Initialize(" + ProviderName + ") - Initialize");
			
			AdShow.AddProvider(this);
			
			DontDestroyOnLoad(gameObject);
			initialized = true;
			timer = 1.0f;
		}
		else
		{
			Debug.Log("AdShowProvider.Initialize(" + ProviderName + ") - Destroy");
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Destroys the object and then marks the class as initialized, so a later Initialize of that
	/// class also destroys itself.
	/// </summary>
	public void Reject()
	{
		if(initialized == false)
		{
			Destroy(gameObject);
			
			initialized = true;
		}
    }
	
	/// <summary>
	/// Parses only flat key-value text. For {"a":"1","b":"2"}, each quote toggles quoted, a colon
	/// outside quotes moves the collected text into key, a comma adds ("a","1"), and the closing
	/// brace adds ("b","2"). Quotes are dropped, and whitespace outside quotes stays in the text.
	/// </summary>
	public static Dictionary<string, string> JsonToDictionary(string json)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		
		string value = string.Empty;
		string key = string.Empty;
		int i = 0;
		bool quoted = false;
		
		for(; i < json.Length; i++)
		{
			switch(json[i])
			{
				case '{':
				{
					value = string.Empty;
					key = string.Empty;
					
					break;
				}
				
				case '}':
				{
					if(!quoted)
					{
						// Dictionary.Add throws on a duplicate key; with input "{}" this adds one
						// entry whose key and value are both empty.
						dict.Add(key, value);
					}
					
					break;
				}
				
				case '"':
				{
					quoted = !quoted;
					break;
				}
				
				case ',':
				{
					if(quoted)
					{
						value += json[i];
					}
					else
					{
						dict.Add(key, value);					
						
						value = string.Empty;
						key = string.Empty;
					}
						
					break;
				}
				
				case ':':
				{
					if(quoted)
					{
						value += json[i];
					}
					else
					{
						key = value;
						value = string.Empty;
					}
					
					break;
				}
				
				default:
				{
					value += json[i];
					break;
				}
			}
		}
		
		return dict;
	}
	
	/// <summary>
	/// A null response is logged and ignored.
	/// </summary>
	public virtual void Response(string response)
	{
		Debug.Log("AdShowProvider.Response() - " + response);
		
		if(response != null)
		{
			if(response.StartsWith("{"))
            {
                AdShow.JsonResponse(JsonToDictionary(response));
            }
            else
            {
                AdShow.ProviderResponse(response);
            }
		}
	}
}
