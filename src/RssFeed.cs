using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class RssFeed : MonoBehaviour
{
	public GameObject prefabTextMesh;
	public Material linkMaterial;
	
	public float bound;
	
	private string text = string.Empty;
	
	private string status = "not attempted";
	
	private float time;
	
	private float width;
	
	private List<TextMesh> textMeshes = new List<TextMesh>();

	public void Start(){
	}
	
	public void OnClick(string url){
		if(url.Length==0)
			return;
		GoogleAnalytics.Instance().TrackEnum(GoogleAnalytics.Category.rssClick, 1);
		WebViews.Instance().OpenWebView(url);
	}
	
	public void Update(){
		WhileAttemptingToConnect();
		Scroll();
	}
	
	private void WhileAttemptingToConnect(){
		if(status!="attempting")
			return;
		// A request still unanswered after 15 seconds is treated as failed; the coroutine may
		// still finish later and replace the text.
		if(Time.timeSinceLevelLoad<time+15)
			return;
		OnConnectFail();
	}
	
	private void Scroll(){
		if(status!="complete")
			return;
		Vector3 _position = transform.localPosition;
		_position.x -= 100f * Time.deltaTime;
		transform.localPosition = _position;
		// The ticker wraps to the right edge once its full width has passed the left edge.
		if(transform.localPosition.x <= -bound - width){
			_position = transform.localPosition;
			_position.x = bound;
			transform.localPosition = _position;
		}
	}
	
	public IEnumerator LoadFeed(){
		Vector3 _position = transform.localPosition;
		_position.x = bound;
		transform.localPosition = _position;
		if(Application.internetReachability==NetworkReachability.NotReachable){
			SetText("Sorry, unable to connect to the internet.");
			yield break;
		}
		time = Time.timeSinceLevelLoad;
		status = "attempting";
		string _url = Services.host+"ingameads/rss.txt"+Services.GetNoCache();
		WWW _www = new WWW(_url);
		yield return _www;
		bool _successful = true;
		if(_www==null)
			_successful = false;
		else if(_www.error!=null)
			_successful = false;
		else if(string.IsNullOrEmpty(_www.text) || _www.text.Length==0)
			_successful = false;
		else if(_www.text.StartsWith("<!DOC"))
			_successful = false;
		else if(_www.text.Contains("<body>") || _www.text.Contains("<Body>") || _www.text.Contains("<BODY>"))
			_successful = false;
		if(!_successful){
			if(_www!=null)
				_www.Dispose();
			OnConnectFail();
		}else{
			// Pipes in the raw feed become spaces because SetText uses pipes as link markers.
			string[] _texts = _www.text.Split('|');
			string _text = string.Empty;
			for(int _i=0; _i<_texts.Length; _i++){
				string _separator = string.Empty;
				if(_i>0)
					_separator = " ";
				_text += _separator + _texts[_i];
			}
			SetText(_text);
			_www.Dispose();
			yield return null;
		}
	}
	
	private void OnConnectFail(){
		SetText("Sorry, unable to connect to RSS feed.");
	}
	
	private void SetText(string value){
		// Status becomes complete even on failure, so the error message scrolls and the timeout
		// check stops.
		status = "complete";
		value = ParseText(value);
		List<string> _strings = new List<string>(value.Split(' '));
		int _i;
		TextMesh textMesh = null;
		for(_i=0; _i<textMeshes.Count; _i++){
			textMesh = textMeshes[_i];
			Destroy(textMesh.gameObject);
		}
		textMeshes = new List<TextMesh>();
		for(_i=0; _i<_strings.Count; _i++){
			string _string = _strings[_i];
			if(_string=="|_link_|") continue;
			if(_string!=string.Empty &&
			   _string!=" " &&
			   _string!="  " &&
			   _string!="   " &&
			   _string!="    " &&
			   _string!="     " &&
			   _string!="      " &&
			   _string!="       "
			){
				textMesh = (Instantiate(prefabTextMesh) as GameObject).GetComponent<TextMesh>();
				string[] _tags = new string[0];
				// A link spans "|_link_| url|_tag_|label |_link_|"; words are joined back until
				// the closing marker, then split on "|" so index 0 is the url and index 2 the
				// label.
				if(_i > 0 && _i < _strings.Count - 1){
					string _previousString = _strings[_i-1];
					int _nextStringIndex = _i+1;
					string _nextString = _strings[_nextStringIndex];
					// if the previous string is a link, then remove TAGS until you find the next link
					//
					if(_previousString=="|_link_|"){
						// continue to remove tags strings going up the array until you find a link
						//
						for(; _nextString!="|_link_|"; _strings.RemoveAt(_nextStringIndex), _nextString = _strings[_nextStringIndex])
							_string += " " + _strings[_nextStringIndex];
						// then remove the closing link tag
						//
						_strings.RemoveAt(_nextStringIndex);
						// then remove the previous link tag
						//
						_strings.RemoveAt(_i-1);
						// move the position counter back one step
						//
						_i--;
						// then assign the cached string to the TAGS array
						//
						_tags = _string.Split('|');
					}
				}
				string _currentString = null;
				if(_tags.Length>0)
					_currentString = _tags[2];
				else
					_currentString = _string;
				// Leading tabs are stripped before display; a string made only of tabs ends empty.
				for(; _currentString.Length>0 && (_currentString.Substring(0, 1)==string.Empty || _currentString.Substring(0, 1)=="\t"); _currentString = _currentString.Substring(1, _currentString.Length-1)){
				}
				textMesh.text = _currentString;
				textMeshes.Add(textMesh);
				textMesh.transform.parent = transform;
				Vector3 _position = textMesh.gameObject.transform.localPosition;
				_position.y = 0;
				_position.z = 0;
				textMesh.gameObject.transform.localPosition = _position;
				if(_tags.Length>0){
					TouchButtonSpriteSheet _link = textMesh.gameObject.GetComponent<TouchButtonSpriteSheet>();
					_link.downArgument = _tags[0];
					textMesh.gameObject.AddComponent<BoxCollider>();
					textMesh.renderer.material = linkMaterial;
				}
				float _size = 16;
				// Each word sits 16 units after the right edge of the previous mesh, and index i-1
				// works because skipped and merged words are removed from the list.
				if(_i>0){
					TextMesh _previous = textMeshes[_i-1];
					_position = textMesh.gameObject.transform.localPosition;
					_position.x = _previous.transform.localPosition.x + _previous.renderer.bounds.size.x + _size;
					textMesh.gameObject.transform.localPosition = _position;
				}else{
					_position = textMesh.gameObject.transform.localPosition;
					_position.x = 0;
					textMesh.gameObject.transform.localPosition = _position;
				}
			}else{
				_strings.RemoveAt(_i);
				_i--;
			}
		}
		// Text that yields no word leaves the ticker empty.
		if(textMeshes.Count==0)
			return;
		TextMesh _first = textMeshes[0];
		TextMesh _last = textMeshes[_i-1];
		width = _first.transform.localPosition.x + _last.transform.localPosition.x + _last.renderer.bounds.size.x;
	}
	
	private string ParseText(string value){
		
		// remove some standard html tags
		//
		value=Regex.Replace(value,"(<[^a\\/])(\\w|[^>])*>",string.Empty);
		value=Regex.Replace(value,"(<\\/[^a])\\w*>",string.Empty);
		
		// will break apart tag pieces into their own array spots
		// so that the server doesn't have to enter extra white spaces, getting rid of extra spaces when displaying in rss feed
		value=value.Replace("<a href=\"","|_link_| ");
		// Padding the closing marker with spaces gives it its own word after the split on spaces.
		value=value.Replace("</a>"," |_link_|   ");
		value=value.Replace("\">","|_tag_|");
		
		// also, allow for single quotes as html tags in case the server wants to use them
		value=value.Replace("<a href='","|_link_| ");
		value=value.Replace("'>","|_tag_|");
		
		// process any special characters
		//
		value=value.Replace(" &#8230;","!");
		value=value.Replace(" &#8594;",".");
		
		return value;
		}
}
