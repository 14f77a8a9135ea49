/*
 * Keeps the game's audio in one persistent object: Awake loads the Sound prefab from Resources,
 * takes three AudioSources by child name and applies saved volumes, and each scene load outside
 * Gameplay starts menu music and sets the frame rate.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
	public AudioSource sfxClickButton;
	public AudioSource sfxCancel;
	public AudioSource musicMenu;
	
	private bool loaded;
	
	private static Sound instance;
	
	public void Awake(){
		GameObject _audio = Object.Instantiate(Resources.Load("Sound", typeof(GameObject))) as GameObject;
		_audio.name = "Audio";
		_audio.transform.parent = transform;
		foreach(Transform _child in _audio.transform){
			switch(_child.gameObject.name){
				case "btn_click":
					sfxClickButton = _child.gameObject.audio;
					break;
				case "btn_cancelClose":
					sfxCancel = _child.gameObject.audio;
					break;
				case "music_menu":
					musicMenu = _child.gameObject.audio;
					break;
			}
		}
		
		// set the volume
		//
		OnLevelWasLoaded(Application.loadedLevel);
		
		// Set after the first OnLevelWasLoaded so that call renders saved volumes instead of
		// resuming paused effects.
		loaded = true;
	}
	
	public void OnLevelWasLoaded(int level){
		if(Application.loadedLevelName=="Gameplay"){
			// Gameplay leaves menu music and volumes alone and only lowers the frame rate to 30 on
			// low-spec devices.
			if(Graphics2.IsLowSpec())
				Application.targetFrameRate = 30;
		}else{
			if(loaded)
				OnPause(false);
			else{
				RenderVolume("Music");
				RenderVolume("Sfx");
			}
			if(!musicMenu.isPlaying)
				musicMenu.Play();
			
			if(Application.targetFrameRate!=60)
				Application.targetFrameRate = 60;
		}
	}
	
	public void SetVolume(string category, float volume){
		PlayerPrefs.SetFloat(category, volume);
		RenderVolume(category);
	}
	
	public void RenderVolume(string category){
		float volume = PlayerPrefs.GetFloat(category);
		if(category=="Music")
			volume *= 0.5f;
		GameObject[] _gameObjects = GameObject.FindGameObjectsWithTag(category);
		foreach(GameObject _gameObject in _gameObjects)
			_gameObject.audio.volume = volume;
	}
	
	public void OnPause(bool pause){
		GameObject[] _gameObjects = GameObject.FindGameObjectsWithTag("Sfx");
		foreach(GameObject _gameObject in _gameObjects){
			if(pause){
				if(_gameObject.audio.isPlaying)
					_gameObject.audio.Pause();
			}else{
				// Only effects paused partway, with time above zero, resume; ones that never
				// started stay silent.
				if(_gameObject.audio.time>0){
					if(!_gameObject.audio.isPlaying)
						_gameObject.audio.Play();
				}
			}
		}
	}
	
	public static Sound Instance(){
		if(instance==null){
			instance = new GameObject("Sound").AddComponent<Sound>();
			DontDestroyOnLoad(instance);
		}
		return instance;
	}
}
